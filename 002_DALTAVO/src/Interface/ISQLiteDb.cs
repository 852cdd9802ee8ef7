/*
 * Wraps a sqlite-net database: it resolves a file path from a name, exposes the async connection
 * and offers per-entity insert, read, update and delete.
 */
using System.Threading.Tasks;

namespace DALTAVO.Interface {
    public interface ISQLiteDb {
        string DBPath(string dbName);
        SQLite.SQLiteAsyncConnection AsyncConnection();
        Task<bool> InsertAsync<T>(T entity);
        Task<T> ReadAsync<T>(T entity);
        Task<T> UpdateAsync<T>(T entity);
        Task<T> DeleteAsync<T>(T entity);
    }
}
