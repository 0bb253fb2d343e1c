/*
 * Narrows IPrincipal.Identity to IPortosIdentity with new, and adds an admin flag.
 */
using System;
using System.ComponentModel.Design;
using System.Security.Principal;

namespace CyroRex.Portos.Core.Models.Security
{
    public interface IPortosPrincipal : IPrincipal
    {
        new IPortosIdentity Identity { get; }

        Boolean IsAdmin { get; }
    }
}
