using System;
using System.Collections.Generic;

namespace PribeVio.MapDecoder
{
    public interface ITypelistHolder
    {
        /// <summary>
        /// Types held by this container; each Method reads its AssembleName through its parent.
        /// </summary>
        List<Type> TypeList { get; set; }
        String AssembleName { get; set; }
    }
}
