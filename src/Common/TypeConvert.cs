namespace Common
{
    public static class TypeConvert
    {
        /// <summary>The number in s, or 0 when s is not one.</summary>
        public static int ToInt32(string s)
        {
            int value;
            return int.TryParse(s, out value) ? value : 0;
        }
    }
}
