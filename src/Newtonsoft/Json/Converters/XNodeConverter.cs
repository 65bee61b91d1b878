/*
 * XML node abstractions: a declaration with version, encoding and standalone values, and an
 * element that sets attributes and resolves namespace prefixes.
 */
using System;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }

    internal interface IXmlElement : IXmlNode
    {
        void SetAttributeNode(IXmlNode attribute);
        string GetPrefixOfNamespace(string namespaceURI);
    }
}
