/*
 * A mutable container for two values whose fields are read and written only through the get and
 * set methods; the constructor stores both values through the setters.
 */
namespace App.CaptureCrypto
{
    public class Pair<T0, T1>
    {
        private T0 first;
        private T1 second;

        public Pair(T0 first, T1 second)
        {
            this.SetFirst(first);
            this.SetSecond(second);
        }

        public T0 GetFirst() => this.first;

        public void SetFirst(T0 value)
        {
            this.first = value;
        }

        public T1 GetSecond() => this.second;

        public void SetSecond(T1 value)
        {
            this.second = value;
        }
    }
}
