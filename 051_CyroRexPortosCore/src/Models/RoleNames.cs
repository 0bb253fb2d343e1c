/*
 * Keeps role names in an observable list of strings and compares whole lists through one shared
 * CollectionComparer, used for both Equals and GetHashCode so the two agree. Instances come from
 * the constructors, from Roles values in Create, or by copying an existing list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CyroRex.Collections.Comparers;
using CyroRex.Data;
using CyroRex.Portos.Core.Helpers;


namespace CyroRex.Portos.Core.Models
{
        public sealed class RoleNames: ObservableCollection<string>, IRoleNames, IDeepCloneable<RoleNames>
        {
                /// <summary>
                /// Shared by Equals and GetHashCode; changing one without the other would break
                /// hashed lookups.
                /// </summary>
                internal static readonly CollectionComparer<string> ItemsComparer = new CollectionComparer<string>();

                public RoleNames() { }

                /// <summary>
                /// ToList enumerates the sequence once, and the base then receives a concrete list.
                /// </summary>
                public RoleNames( IEnumerable<string> roles ) : base(roles?.ToList()!) { }
                
                public RoleNames( IList<string> roles ) : base(roles) { }
                
                /// <summary>
                /// Ordinal match, so "Admin" does not satisfy a check for "admin".
                /// </summary>
                public bool IsInRole( string roleName ) => this.Contains(roleName, StringComparer.Ordinal);

                /// <summary>
                /// Any object that is not a RoleNames reaches the comparer as null.
                /// </summary>
                public override bool Equals( object? obj ) => Equals(this, obj as RoleNames);

                public static bool Equals( RoleNames? first, RoleNames? second ) => ItemsComparer.Equals(first, second);


                public static bool operator ==( RoleNames first, RoleNames second ) => Equals(first, second);

                public static bool operator !=( RoleNames first, RoleNames second ) => !(first == second);

                public override int GetHashCode()
                {
                        return ItemsComparer.GetHashCode(this);
                }

                public static RoleNames Create( params Roles[] roles )
                {
                        if( roles is null )
                        {
                                throw new System.ArgumentNullException(nameof(roles));
                        }

                        // RoleHelper turns each Roles value into its name string.
                        return new RoleNames(RoleHelper.GetRoleNames(roles));
                }


                public ReadOnlyRoleNames AsReadOnly() => new ReadOnlyRoleNames(this);

                /// <summary>
                /// Builds a separate list from this one's items, so later adds or removes on either
                /// list leave the other unchanged.
                /// </summary>
                public RoleNames DeepClone() => new RoleNames(this);

                object IDeepCloneable.DeepClone() => DeepClone();
        }
}
