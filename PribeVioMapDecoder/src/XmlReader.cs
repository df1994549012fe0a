using System;
using System.Xml;

namespace PribeVio.MapDecoder
{
    public class XmlReader
    {
        public void FillNode(Project parentNode, XmlNode parentXmlNode)
        {
            var childNodeList = parentXmlNode.SelectNodes("./*");
            if (childNodeList != null)
            {
                foreach (XmlNode childXmlNode in childNodeList)
                {
                    string name;
                    // Assembly, NameSpace and Class elements become nodes and are descended into
                    // as parents; Method and Field are leaves; any other element is ignored along
                    // with everything under it.
                    switch (childXmlNode.Name)
                    {
                        case ObfuscationMapNames.ObfuscationMapXmlTags.Assembly:
                            // An element without the name attribute makes the indexer return null
                            // and the .Value read throw, aborting the whole load.
                            name = childXmlNode.Attributes[ObfuscationMapNames.ObfuscationMapXmlTags.SingleAttributeName].Value;
                            var assembly = new Assembly(name);
                            parentNode.AddNode(assembly, name);
                            FillNode(assembly, childXmlNode);
                            break;
                        case ObfuscationMapNames.ObfuscationMapXmlTags.NameSpace:
                            name = childXmlNode.Attributes[ObfuscationMapNames.ObfuscationMapXmlTags.SingleAttributeName].Value;
                            var @namespace = new Namespace(name);
                            parentNode.AddNode(@namespace, name);
                            FillNode(@namespace, childXmlNode);
                            break;
                        case ObfuscationMapNames.ObfuscationMapXmlTags.Class:
                            name = childXmlNode.Attributes[ObfuscationMapNames.ObfuscationMapXmlTags.SingleAttributeName].Value;
                            var @class = new Class(name);
                            parentNode.AddNode(@class, name);
                            FillNode(@class, childXmlNode);
                            break;
                        case ObfuscationMapNames.ObfuscationMapXmlTags.Method:
                            name = childXmlNode.Attributes[ObfuscationMapNames.ObfuscationMapXmlTags.SingleAttributeName].Value;
                            var method = new Method(name, GetParameters(childXmlNode));
                            // The key joins the name with the parameters' string forms, e.g. Run
                            // with parameters printing as a and b gets "Run :a b", so overloads
                            // that differ in parameters get different keys.
                            string methodKey = name + " :" + string.Join(" ", method.Parameters);

                            parentNode.AddNode(method, methodKey);
                            break;
                        case ObfuscationMapNames.ObfuscationMapXmlTags.Field:
                            name = childXmlNode.Attributes[ObfuscationMapNames.ObfuscationMapXmlTags.SingleAttributeName].Value;
                            var field = new Field(name);
                            parentNode.AddNode(field, name);
                            break;
                    }
                }
            }
        }

        public Project FillTree(string fileName)
        {
            Project root = null;
            XmlDocument doc = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external DTDs or entities referenced
            // by the file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);
                root = new Project(fileName);
                // If the root tag is absent, SelectSingleNode returns null and FillNode throws
                // when it calls SelectNodes on it.
                var parentXmlNode = doc.SelectSingleNode(ObfuscationMapNames.ObfuscationMapXmlTags.Root);
                FillNode(root, parentXmlNode);
            }
            finally
            {
                if (doc.PreserveWhitespace)
                {
                    doc.RemoveAll();
                }
            }

            return root;
        }

        /// <summary>
        /// Collects the name of each Parameters-tagged child in document order, skipping any the
        /// list already contains; a method with no such children gets an empty list.
        /// </summary>
        public Parameters GetParameters(XmlNode parentXmlNode)
        {
            var list = new Parameters();
            var childNodeList = parentXmlNode.SelectNodes("./*");
            if (childNodeList != null)
            {
                foreach (XmlNode childXmlNode in childNodeList)
                {
                    if (childXmlNode.Name == ObfuscationMapNames.ObfuscationMapXmlTags.Parameters)
                    {
                        string name = childXmlNode.Attributes[ObfuscationMapNames.ObfuscationMapXmlTags.SingleAttributeName].Value;
                        var par = new Parameter(name);
                        if (!list.Contains(par))
                        {
                            list.Add(par);
                        }
                    }
                }
            }

            return list;
        }
    }
}
