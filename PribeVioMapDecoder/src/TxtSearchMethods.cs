using System.Collections.Generic;

namespace PribeVio.MapDecoder {
    struct TxtSearchMethods {
        /// <summary>
        /// Maps each decoded full method name to the name of its assembly.
        /// </summary>
        public IDictionary<string, string> MethodName;
    }
}
