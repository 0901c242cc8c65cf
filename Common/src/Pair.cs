/*
 * Generic mutable holders of two, three or four values. Triple extends Pair and Quad extends
 * Triple, so each can be passed where a Pair of its first two types is expected.
 */
namespace Common
{
    public class Pair<T, U>
    {
        public T Value1 { get; set; }
        public U Value2 { get; set; }
        /// <summary>
        /// Only Pair has a parameterless constructor; Triple and Quad must be built with all of
        /// their values.
        /// </summary>
        public Pair() { }
        public Pair(T value1, U value2)
        {
            Value1 = value1;
            Value2 = value2;
        }
    }

    public class Triple<T, U, V> : Pair<T, U>
    {
        public V Value3 { get; set; }
        public Triple(T value1, U value2, V value3) : base(value1, value2)
        {
            Value3 = value3;
        }
    }

    public class Quad<T, U, V, K> : Triple<T, U, V>
    {
        public K Value4 { get; set; }
        public Quad(T value1, U value2, V value3, K value4) : base(value1, value2, value3)
        {
            Value4 = value4;
        }
    }
}
