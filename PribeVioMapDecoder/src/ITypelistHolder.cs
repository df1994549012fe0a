using System;
using System.Collections.Generic;

namespace PribeVio.MapDecoder
{
    public interface ITypelistHolder
    {
        /// <summary>
        /// Types held by this container; each Method reads its AssemblyName through its parent.
        /// </summary>
        List<Type> TypeList { get; set; }
        String AssemblyName { get; set; }
    }
}
