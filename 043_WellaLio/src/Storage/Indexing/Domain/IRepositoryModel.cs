using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using WellaLio.Core.Data;
using System;

namespace WellaLio.Storage.Indexing.Domain
{
    //<summary>
    //Type which provides addition set PK of an entity.
    //</summary>
    interface IRepositoryModel<TKey>
    {
        /// <summary>
        /// Settable so the primary key can be assigned after the entity is constructed.
        /// </summary>
        TKey Id { get; set; }
    }
}
