/*
 * Checks that SetNamespacedAttribute, given a prefix and a URI, declares the namespace so the
 * prefix resolves on the element, without adding a plain attribute named after the prefix.
 */
using System.Xml;

namespace WellaLio.Core.Tests;

public class XmlElementExtensionsTests
{
    [Fact]
    public void SetNamespacedAttributeDeclaresThePrefix()
    {
        var document = new XmlDocument();
        var element = document.CreateElement("Envelope");
        var xsi = Internals.New("App.Faults.XmlNamespace", "xsi", "http://www.w3.org/2001/XMLSchema-instance");

        Internals.CallStatic("App.Faults.XmlElementExtensions", "SetNamespacedAttribute", element, xsi);

        Assert.Equal("http://www.w3.org/2001/XMLSchema-instance", element.GetNamespaceOfPrefix("xsi"));
        Assert.False(element.HasAttribute("xsi"));
    }
}
