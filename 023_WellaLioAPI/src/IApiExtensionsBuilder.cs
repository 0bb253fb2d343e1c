using Microsoft.Extensions.Options;

using WellaLio.API.Configuration;
using WellaLio.Core.Validation;
using WellaLio.Validation;

namespace WellaLio.API;

/// <summary>
/// Defines a contract for a mechanism that builds Api extensions.
/// </summary>
public interface IApiExtensionsBuilder
{
    /// <summary>
    /// Registers the specified extension defined by its options under the specified name.
    /// </summary>
    /// <typeparam name="TOptions">
    /// The type of the extension options.
    /// </typeparam>
    /// <typeparam name="TValidator">
    /// The type of an <see cref="IValidator{TOptions}"/> that will validate the specified extension.
    /// </typeparam>
    /// <param name="name">
    /// The name under which the extension is registered. This can be <see langword="null"/> in which
    /// instance the options type name will be used as the extension name.
    /// </param>
    /// <param name="configureOptions">
    /// <see langword="optional"/><br />
    /// An <see cref="OptionsBuilder{TOptions}"/> for the current extension
    /// options will be passed to this delegate. This is useful when the options type comes from a third party library.
    /// </param>
    /// <returns>
    /// A reference to the current instance of the <see cref="IApiExtensionsBuilder"/> so that additional calls can be chained.
    /// </returns>
    IApiExtensionsBuilder Register<TOptions, TValidator>(string name, Action<OptionsBuilder<TOptions>>? configureOptions = null)
        where TOptions : ApiExtensionOptions, new()
        where TValidator : class, IValidator<TOptions>;

    /// <summary>
    /// Registers the extension named <paramref name="name"/>, which <paramref name="configure"/> describes.
    /// </summary>
    IApiExtensionsBuilder Register(string name, Action<IApiExtensionBuilder> configure);
}
