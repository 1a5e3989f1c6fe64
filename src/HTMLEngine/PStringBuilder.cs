/*
 * A pooled wrapper around a StringBuilder that appends characters or strings and reads the text
 * with ToString. Releasing it to its pool empties the buffer, so the next acquirer starts blank.
 */
using System.Text;

namespace HTMLEngine
{
    internal class PStringBuilder : PoolableObject
    {
        private readonly StringBuilder sb = new StringBuilder();

        internal override void OnAcquire()
        {}

        internal override void OnRelease()
        {
            sb.Length = 0;
        }

        public void Append(char value)
        {
            sb.Append(value);
        }

        public void Append(string value)
        {
            sb.Append(value);
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
