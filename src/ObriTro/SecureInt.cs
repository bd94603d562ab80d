/*
 * An int kept in memory masked with a random value, so the plain number is not stored as it is.
 * The default value (mask and stored bits both zero) reads 0.
 */
namespace ObriTro
{
    public struct SecureInt
    {
        private static readonly System.Random s_random = new System.Random();
        private int m_mask;
        private int m_masked;

        public static explicit operator SecureInt(int value)
        {
            SecureInt s;
            lock (s_random)
            {
                s.m_mask = s_random.Next(int.MinValue, int.MaxValue);
            }
            s.m_masked = value ^ s.m_mask;
            return s;
        }

        public static explicit operator int(SecureInt value)
        {
            return value.m_masked ^ value.m_mask;
        }
    }
}
