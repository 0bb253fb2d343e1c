/*
 * Describes a change to a resource of any type: the action that happened, the affected resource
 * and optionally the acting user, all read-only once constructed.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Security;
using System;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Events
{
  public class ResourceChangedEvent<TResource>
  {
    /// <summary>
    /// Copy constructor: the user is cloned, and the resource is cloned too when it supports deep
    /// cloning, so the copy does not share them. Any other resource keeps the same reference.
    /// </summary>
    public ResourceChangedEvent(ResourceChangedEvent<TResource> @event)
    {
      if (@event == null) throw new ArgumentNullException(nameof(@event));

      this.User = @event.User?.DeepClone();
      this.Action = @event.Action;

      var resource = @event.Resource;
      if (resource is IDeepCloneable<TResource> cloneable) resource = cloneable.DeepClone();

      this.Resource = resource;
    }

    /// <summary>
    /// A null resource throws ArgumentNullException, and User stays null unless the three-argument
    /// constructor sets it.
    /// </summary>
    public ResourceChangedEvent(ResourceChangeAction action, TResource resource)
    {
      this.Action = action;
      this.Resource = resource ?? throw new ArgumentNullException(nameof(resource));
    }

    public ResourceChangedEvent(ResourceChangeAction action, TResource resource, UserInfoIdentity user) : this(action, resource)
    {
      this.User = user;
    }

    public UserInfoIdentity User { get; }
    public ResourceChangeAction Action { get; }
    public TResource Resource { get; }
  }
}
