/*
 * Produces pseudo-random integers with a linear congruential step on a 32-bit state that is set
 * once from the constructor seed and advanced by every call.
 */
namespace WindowsApplication1.Code
{
    /// <summary>
    /// 超高速線型法による乱数
    /// </summary>
    public class MyRand
    {
        private const int A = 214013;
        private const int B = 2531011;
        private const int F = 10;
        public const int MAX =  4194303;
        private uint x;
        public MyRand(uint seed)
        {
            x = seed;
        }
        public int rand()
        {
            // The uint arithmetic wraps, so each step is taken modulo 2^32.
            x = x*A + B;
            // Dropping the low 10 bits leaves 22 bits, so results run from 0 to MAX.
            return (int)(x >> F);
        }
        public int rand(int range)
        {
            int r;
            do
            {
                r = rand();
            } while (r >= MyRand.MAX - (MyRand.MAX % range));
            return r % range;
        }
    }
}
