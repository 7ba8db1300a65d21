using System.Text;

namespace LD45.Tools
{
    /// <summary>
    /// Code page 437, the code page of the font sheet: a character's code is its cell in the
    /// 16x16 sheet. A character the code page lacks becomes '?'.
    /// </summary>
    public static class CP437
    {
        public static char Char(char c)
        {
            return (char) Encoding.GetEncoding(437).GetBytes(new[] { c })[0];
        }
    }
}
