namespace PribeVio.MapDecoder
{
    public static class ObfuscationMapNames
    {
        /// <summary>
        /// Element and attribute names of the obfuscation map file.
        /// </summary>
        public static class ObfuscationMapXmlTags
        {
            /// <summary>
            /// Root must be the outermost element; a map file with any other outer element is
            /// refused on loading.
            /// </summary>
            public const string Root = "ObfuscationMap";
            public const string Assembly = "Assembly";
            public const string NameSpace = "Namespace";
            public const string Class = "Class";
            public const string Method = "Method";
            public const string Field = "Field";
            /// <summary>
            /// Holds a parameter type, matched in order against the trace line.
            /// </summary>
            public const string Parameters = "Parameter";
            public const string SingleAttributeName = "name";
        }
    }
}
