// Stand-in for the Philips SpeechMike SDK control (PIA.SpMikeCtrl): in this assembly the interop types are the library's own types.
using System;

namespace PIA.SpMikeCtrl
{
    /// <summary>
    /// The interop types keep the [TypeIdentifier] they carried when they were embedded in the
    /// app; inside this namespace the name binds to this attribute, which only records the type
    /// library and name, so the types are ordinary public types that other assemblies can use
    /// (the runtime's TypeIdentifier would make them embedded copies that cannot be referenced).
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Struct)]
    internal sealed class TypeIdentifierAttribute : Attribute
    {
        public TypeIdentifierAttribute(string scope, string identifier)
        {
            Scope = scope;
            Identifier = identifier;
        }

        public string Scope { get; }

        public string Identifier { get; }
    }
}
