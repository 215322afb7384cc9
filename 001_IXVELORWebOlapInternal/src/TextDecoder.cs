/*
 * Recovers embedded strings by shifting each character down by a key that grows by a fixed step
 * per position.
 */
namespace IXVELOR.Web.Olap.Internal
{
    internal class TextDecoder
    {
        public static string Decode(string text)
        {
            char[] chars = text.ToCharArray();
            int key = 510;
            for (int index = 0; index < chars.Length; index++)
            {
                // The char cast wraps modulo 65536. At index 2 the key is 4088.
                chars[index] = (char)(chars[index] - key);
                key += 1789;
            }
            return new string(chars);
        }
    }
}
