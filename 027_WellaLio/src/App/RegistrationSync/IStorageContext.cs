/*
 * Declares a disposable context that exposes an IServiceProvider through IInfrastructure and hands
 * out a DatabaseContext.
 */
#nullable enable
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync
{
	internal interface IStorageContext : IInfrastructure<IServiceProvider>, IDisposable
	{
		DatabaseContext GetDatabaseContext();
	}
}
