/*
 * Forwards AsyncConnection and DBPath to the ISQLiteDb registered with DependencyService, so
 * callers work on the connection it returns. The four entity methods are not forwarded.
 */
using System.Threading.Tasks;
using DALTAVO.Interface;
using Xamarin.Forms;

namespace DALTAVO.Services
{
    public class SQLiteDb : ISQLiteDb
    {
        public SQLite.SQLiteAsyncConnection AsyncConnection()
        {
            var sqlliteService = DependencyService.Get<ISQLiteDb>();
            return sqlliteService.AsyncConnection();
        }

        public string DBPath(string dbName)
        {
            var sqlliteService = DependencyService.Get<ISQLiteDb>();
            return sqlliteService.DBPath(dbName);
        }

        /// <summary>
        /// Delete, insert, read and update each throw NotSupportedException, so entity work has to
        /// use the connection from AsyncConnection.
        /// </summary>
        public Task<T> DeleteAsync<T>(T entity)
        {
            throw new System.NotSupportedException();
        }

        public Task<bool> InsertAsync<T>(T entity)
        {
            throw new System.NotSupportedException();
        }

        public Task<T> ReadAsync<T>(T entity)
        {
            throw new System.NotSupportedException();
        }

        public Task<T> UpdateAsync<T>(T entity)
        {
            throw new System.NotSupportedException();
        }
    }
}
