using System;
using Microsoft.Extensions.Configuration;

namespace CyroRex.PrismWpfApp.Abstractions.Configuration;

/// <summary>
/// Creates the instance bound to a settings section whose property type is abstract or an interface;
/// null leaves the property unset.
/// </summary>
public delegate object? ObjectFactory(Type type, IConfigurationSection section);
