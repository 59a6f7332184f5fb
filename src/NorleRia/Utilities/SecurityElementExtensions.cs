using System;
using System.Collections;
using System.Security;

namespace NorleRia.Utilities
{
    /// <summary>
    /// Reads the XML trees that Mono.Xml.SecurityParser builds.
    /// </summary>
    public static class SecurityElementExtensions
    {
        /// <summary>
        /// Parses an attribute, or returns the default value when it is missing.
        /// </summary>
        public static T TryParseAttribute<T>(this SecurityElement element, string name, Func<string, T> parse, T defaultValue)
        {
            string value = element.Attribute(name);
            return value != null ? parse(value) : defaultValue;
        }

        /// <summary>
        /// Whether the element has all the named attributes.
        /// </summary>
        public static bool HasAttributes(this SecurityElement element, params string[] names)
        {
            foreach (string name in names)
            {
                if (element.Attribute(name) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The direct children with the tag, in document order.
        /// </summary>
        public static ArrayList GetElementsByTagName(this SecurityElement element, string tag)
        {
            ArrayList elements = new ArrayList();
            if (element.Children != null)
            {
                foreach (SecurityElement child in element.Children)
                {
                    if (child.Tag == tag)
                    {
                        elements.Add(child);
                    }
                }
            }
            return elements;
        }
    }
}
