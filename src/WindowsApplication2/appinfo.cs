using System;
using System.Reflection;
using System.Windows.Forms;

namespace WindowsApplication2
{
    /// <summary>
    ///  アプリケーションに関する情報を保持します
    /// </summary>
    public static class AppInfo
    {
        /// <summary>
        /// Each field is written at most once, by the static constructor, and stays null when its
        /// assembly attribute is missing.
        /// </summary>
        private static string title;
        private static string company;
        private static string copyright;
        private static string version;

        public static string Title
        {
            get { return title; }
        }

        public static string Company
        {
            get { return company; }
        }

        public static string Copyright
        {
            get { return copyright; }
        }

        public static string Version
        {
            get { return version; }
        }

        /// <summary>
        /// Runs once, before any property is first used. The assembly read here is the one that
        /// contains Form1, which need not be the running entry assembly.
        /// </summary>
        static AppInfo()
        {
            // 現在のアプリケーションで使用されているアセンブリを取得する
            Assembly asm = typeof(Form1).Assembly;

            // アセンブリのタイトルを取得する
            if (Attribute.IsDefined(asm, typeof(AssemblyTitleAttribute)))
            {
                // The IsDefined check above means this lookup runs only when the attribute is
                // present.
                AssemblyTitleAttribute titleAttr =
                    (AssemblyTitleAttribute)Attribute.GetCustomAttribute(
                    asm, typeof(AssemblyTitleAttribute));
                if (titleAttr != null)
                {
                    title = titleAttr.Title;
                }
            }


            // アセンブリの企業名を取得する
            if (Attribute.IsDefined(asm, typeof(AssemblyCompanyAttribute)))
            {
                AssemblyCompanyAttribute companyAttr =
                    (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(
                        asm, typeof(AssemblyCompanyAttribute));
                if (companyAttr != null)
                {
                    company = companyAttr.Company;
                }
            }

            // アセンブリの著作権情報を取得する
            if (Attribute.IsDefined(asm, typeof(AssemblyCopyrightAttribute)))
            {
                AssemblyCopyrightAttribute copyrightAttr =
                    (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(
                        asm, typeof(AssemblyCopyrightAttribute));
                if (copyrightAttr != null)
                {
                    copyright = copyrightAttr.Copyright;
                }
            }

            // アセンブリのバージョン情報を取得する
            if (Attribute.IsDefined(asm, typeof(AssemblyFileVersionAttribute)))
            {
                // This is the file version string exactly as written in the attribute, not the
                // assembly's own Version, so the two can differ.
                AssemblyFileVersionAttribute versionAttr =
                    (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(
                        asm, typeof(AssemblyFileVersionAttribute));
                if (versionAttr != null)
                {
                    version = versionAttr.Version;
                }
            }
        }
    }
}
