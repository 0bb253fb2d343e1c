using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using FaultDetails;

namespace WellaLioClient.DTOs
{
    // LocationDataCType of DTOs/Custom.cs, whose other classes App/Faults/upstream-output.cs holds too.
    [GeneratedCode("svcutil", "4.6.1055.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://financnasprava.sk/garlelia/schema/v2")]
    public class LocationDataCType
    {
        private object itemField;

        /// <remarks/>
        [XmlElement("Gps", typeof(GpsCType), Order = 0)]
        [XmlElement("Other", typeof(string), Order = 0)]
        [XmlElement("PhysicalAddress", typeof(PhysicalAddressSRCType), Order = 0)]
        public object Item
        {
            get => itemField;
            set => itemField = value;
        }
    }
}
