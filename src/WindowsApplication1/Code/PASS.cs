/*
 * Lists None, Start and eight X/Y sign combinations.
 */
namespace WindowsApplication1.Code
{
    /// <summary>
    /// m=-、p=+を表す
    /// </summary>
    public enum PASS
    {
        None, Start, Xm, Xp, Ym, Yp, XmYm, XmYp, XpYm, XpYp
    }
}
