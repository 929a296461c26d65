/*
 * Non-generic writer contract: writes or deletes single objects or whole collections, deletes rows
 * by a list of Guid ids, and is disposable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Services.Db.Interfaces
{
    /// <summary>
    /// Data writer to db interface.
    /// </summary>
    interface IWriter: IDisposable
    {
        void Write(object item);

        void Write(IEnumerable items);

        void Delete(object item);

        void Delete(IEnumerable items);

        void DeleteFromIds(IEnumerable<Guid> ids);
    }
}
