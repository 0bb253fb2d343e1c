/*
 * Callback signature that receives a response as an XmlDocument and returns nothing.
 */
using System.Xml;

namespace WellaLioClient;

public delegate void ResponseMessageValidationHandler(XmlDocument response);
