/*
 * Dynamic wrapper over an XElement for reading XML with member syntax. Member reads resolve child
 * elements in the element's default namespace, or attributes through "_" and "@" names.
 * Conversions turn the element into its XElement, text, a parsed number or bool, or a one-item
 * sequence. A few method names give children, attributes or the element name.
 */
using System;
using System.Collections;
using System.Diagnostics.Contracts;
using System.Dynamic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Bribevo.Xml {
	
    public class DynamicXElement : DynamicObject {

        private readonly XElement el;
        private readonly XNamespace ns;

        public DynamicXElement(XElement element) {
            Contract.Requires<ArgumentNullException>(element != null);

            this.el = element;
            // The default namespace is taken once here, so unprefixed member names resolve into it
            // in every later lookup.
            this.ns = element.GetDefaultNamespace();
        }
        public DynamicXElement(XmlReader reader) {
            Contract.Requires<ArgumentNullException>(reader != null);

            this.el = XElement.Load(reader);
            this.ns = el.GetDefaultNamespace();
        }
        public XElement BaseElement {
            get { return this.el; }
        }
        public XNamespace DefaultNamespace {
            get { return this.ns; }
        }
        public override bool TryGetMember(GetMemberBinder binder, out object result) {
            var name = binder.Name;

            if (name == "_") {
                result = new DynamicXAttributes(this.el);
                return true;
            }
            // A name longer than "@" returns the values of attributes with the rest of the name,
            // as a lazy string sequence. That attribute name is not put in the default namespace.
            if (name.StartsWith("@") && 1 < name.Length) {
                result = this.el.Attributes(name.Substring(1)).Select(x => x.Value);
                return true;
            }
            // Child names are placed in the default namespace, so d.item matches <item> under a
            // default xmlns.
            var childName = this.ns.GetName(name);
            var elements = this.el.Elements(childName)
                .Select(x => new DynamicXElement(x))
                .ToArray();

            // The result's shape follows the match count: none gives null, one gives a single
            // wrapper, and more give an array. Callers must handle all three.
            if (elements.Length == 0) {
                result = null;
                return true;
            }
            if (elements.Length == 1) {
                result = elements[0];
                return true;
            }
            result = elements;
            return true;
        }

        public override bool TryConvert(ConvertBinder binder, out object result) {
            if (binder.Type == typeof(XElement)) {
                result = this.el;
                return true;
            }
            if (binder.Type == typeof(string)) {
                result = this.el.Value;
                return true;
            }
            // Numeric and bool conversions parse the text and throw FormatException on text they
            // cannot parse; numbers are read in the invariant culture, as XML writes them.
            if (binder.Type == typeof(int)) {
                result = int.Parse(this.el.Value, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            if (binder.Type == typeof(double)) {
                result = double.Parse(this.el.Value, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            if (binder.Type == typeof(bool)) {
                result = bool.Parse(this.el.Value);
                return true;
            }
            // Converting to IEnumerable wraps the element alone, so foreach works on a single
            // match the same way it does on an array.
            if (binder.Type == typeof(IEnumerable)) {
                result = new[] { this };
                return true;
            }
            // Other target types fall to the base class, which reports failure so the binder
            // throws.
            return base.TryConvert(binder, out result);
        }

        /// <summary>
        /// Arguments are ignored for all four handled names; others fall to the base class.
        /// </summary>
        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result) {

            switch (binder.Name) {
                case "GetEnumerator": {
                    result = new[] { this }.AsEnumerable().GetEnumerator();
                    return true;
                }
                case "All": {
                    // Lazily wraps every child element, whatever its name or namespace.
                    result = this.el.Elements().Select(x => new DynamicXElement(x));
                    return true;
                }
                case "Attributes": {
                    result = new DynamicXAttributes(this.el);
                    return true;
                }
                case "Name": {
                    // XName.ToString includes a namespace in braces, so a namespaced element
                    // yields a name like "{urn:x}item".
                    result = this.el.Name.ToString();
                    return true;
                }
            }
            return base.TryInvokeMember(binder, args, out result);
        }
        public override string ToString() {
            return this.el.ToString();
        }
    }
}
