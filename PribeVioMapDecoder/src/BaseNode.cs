/*
 * Models decoded members as a small tree: fields, methods, properties and events have a Type
 * parent, and parameters have a Method parent. The generic BaseNode stores a name, a parent and a
 * link to another node of the same kind. Method builds its display name from its parent Type's
 * namespace and name and its parameter list, and reads its assembly name from that parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeVio.MapDecoder {
    public interface INode {
        String Name { get; set; }
    }

    public class BaseNode<T1, T2> : INode {
        public String Name { get; set; }
        public T1 Parent { get; set; }
        public T2 NodeLink { get; set; }

        public BaseNode(String ANewName, T1 AParent, T2 ANodeLink) {
            Name = ANewName;
            Parent = AParent;
            NodeLink = ANodeLink;
        }

    }

    public class Field : BaseNode<Type, Field> {
        public Field(string name, Type parent, Field nodeLink)
            : base(name, parent, nodeLink) {
        }

        public Field(string name)
            : this(name, null, null) {
        }
    }

    public class Method : BaseNode<Type, Method> {
        public List<Parameter> Parameters { get; set; }
        public String ReturnTypeName { get; set; }
        /// <summary>
        /// Set discards the value. Get needs a non-null Parent, so a method built with the
        /// name-and-parameters constructor has no assembly name until Parent is assigned.
        /// </summary>
        public String AssemblyName { get { return Parent.AssemblyName; } set { } }

        public Method(string name, Type parent, Method nodeLink)
            : base(name, parent, nodeLink) {
            Parameters = new List<Parameter>();
        }

        public Method(string name, Parameters parameters)
            : this(name, null, null) {
            // Keeps the caller's list itself, replacing the empty list the chained constructor
            // made.
            Parameters = parameters;
        }

        public override string ToString() {
            return Name;
        }

        public string FullName {
            get {
                // Parts that are empty are dropped: with namespace "A", type "B", method "M" and
                // one Parameter("int"), the result is "A.B.M(int)", and an empty type name gives
                // "M(int)". Parent and its names must be non-null.
                if (Parent.Name.Length > 0)
                    if (Parent.NameSpace.Length > 0)
                        return String.Format("{0}.{1}.{2}({3})", Parent.NameSpace, Parent.Name, Name, String.Join(", ", Parameters));
                    else
                        return String.Format("{0}.{1}({2})", Parent.Name, Name, String.Join(", ", Parameters));
                else
                    return String.Format("{0}({1})", Name, String.Join(", ", Parameters));
            }
        }
    }

    public class Property : BaseNode<Type, Property> {
        public Property(string name, Type parent, Property nodeLink)
            : base(name, parent, nodeLink) {
        }
    }

    public class Event : BaseNode<Type, Event> {
        public Event(string name, Type parent, Event nodeLink)
            : base(name, parent, nodeLink) {
        }
    }

    public class Parameter : BaseNode<Method, Parameter> {
        public string TypeName { get; set; }

        public Parameter(string typename, string name, Method parent, Parameter nodeLink)
            : base(name, parent, nodeLink) {
            TypeName = typename;
        }

        public Parameter(string typename, Method parent, Parameter nodeLink)
            : this(typename, null, parent, nodeLink) {
        }

        public Parameter(string typename)
            : this(typename, null, null) {
        }

        public override string ToString() {
            // Joined without a space, so TypeName "int" with Name "x" gives "intx", while a null
            // Name gives just "int".
            return TypeName + Name;
        }
    }

    public class Parameters : List<Parameter> {
    }

}
