using System.Collections.Generic;

namespace PribeVio.MapDecoder {
    struct TxtSearchMethods {
        /// <summary>
        /// Maps one method name string to another.
        /// </summary>
        public IDictionary<string, string> MethodName;
    }
}
