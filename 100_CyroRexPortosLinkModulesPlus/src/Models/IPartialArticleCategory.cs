/*
 * Partial ArticleCategory record used in synchronization that exposes its label directly.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IPartialArticleCategory : IPartial<ArticleCategory>
{
    string Label { get; }
}
