using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeVio.MapDecoder
{
    /// <summary>
    /// A map node that holds other nodes under keys: the map's root, and each assembly, namespace
    /// and class under it.
    /// </summary>
    public class Project : RootNode
    {
        private readonly Dictionary<string, INode> nodes = new Dictionary<string, INode>();

        public Project(string ANewName)
            : base(ANewName)
        {
        }

        public Project Parent { get; private set; }

        public void AddNode(INode node, string key)
        {
            nodes.Add(key, node);
            var project = node as Project;
            if (project != null)
            {
                project.Parent = this;
            }

            var method = node as Method;
            if (method != null)
            {
                method.Parent = this as Type;
            }
        }

        /// <summary>
        /// Finds the references in the text and, for each, every map method that it names. The
        /// key is the reference as found, linked to the map's method; the value is the found text.
        /// </summary>
        public IDictionary<Method, string> SearchAllMethodsByName(string text)
        {
            var found = new Dictionary<Method, string>();
            var classes = Descendants().OfType<Class>().ToList();
            foreach (var reference in new Parser().SearchMethod(text, this))
            {
                // "a.Add" names the method Add of the class that the obfuscated build calls "a".
                int dot = reference.Key.Name.LastIndexOf('.');
                if (dot < 0)
                {
                    continue;
                }

                string className = reference.Key.Name.Substring(0, dot);
                string methodName = reference.Key.Name.Substring(dot + 1);
                var typeNames = reference.Key.Parameters.Select(p => p.TypeName.Trim());
                foreach (var @class in classes)
                {
                    if (!@class.nodes.Values.OfType<Class>().Any(c => c.Name == className))
                    {
                        continue;
                    }

                    foreach (var method in @class.nodes.Values.OfType<Method>())
                    {
                        if (method.Name == methodName && method.Parameters.Select(p => p.TypeName.Trim()).SequenceEqual(typeNames))
                        {
                            var key = new Method(reference.Key.Name, null, method) { Parameters = reference.Key.Parameters };
                            found.Add(key, reference.Value);
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// The nodes below this one, in map order.
        /// </summary>
        private IEnumerable<Project> Descendants()
        {
            foreach (var child in nodes.Values.OfType<Project>())
            {
                yield return child;
                foreach (var node in child.Descendants())
                {
                    yield return node;
                }
            }
        }

        /// <summary>
        /// The nearest node of kind T above this one, or null.
        /// </summary>
        protected T Enclosing<T>() where T : Project
        {
            for (var node = Parent; node != null; node = node.Parent)
            {
                if (node is T)
                {
                    return (T)node;
                }
            }

            return null;
        }
    }

    public class Assembly : Project
    {
        public Assembly(string ANewName)
            : base(ANewName)
        {
        }
    }

    public class Namespace : Project
    {
        public Namespace(string ANewName)
            : base(ANewName)
        {
        }
    }

    /// <summary>
    /// The type that owns methods, fields, properties and events.
    /// </summary>
    public class Type : Project
    {
        public Type(string ANewName)
            : base(ANewName)
        {
        }

        /// <summary>
        /// The nearest enclosing namespace's name, or "" outside any namespace.
        /// </summary>
        public String NameSpace
        {
            get
            {
                var @namespace = Enclosing<Namespace>();
                return @namespace == null ? "" : @namespace.Name;
            }
        }

        public String AssemblyName
        {
            get
            {
                var assembly = Enclosing<Assembly>();
                return assembly == null ? "" : assembly.Name;
            }
        }
    }

    /// <summary>
    /// A map class: its name is the original one, and a class directly inside it gives the name
    /// that the obfuscated build uses.
    /// </summary>
    public class Class : Type
    {
        public Class(string ANewName)
            : base(ANewName)
        {
        }
    }
}
