/*
 * Supplies the Android file location for the SQLite database. DBPath joins the given file name
 * onto the folder for Environment.SpecialFolder.Personal, so DBPath("data.db3") yields that folder
 * followed by data.db3.
 */
using DALTAVO.Interface;
using SQLite;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DALTAVO.Droid
{
    class DroidSQLiteDb : ISQLiteDb
    {
        public SQLiteAsyncConnection AsyncConnection()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No directory is created. Because Path.Combine returns a rooted second argument
        /// unchanged, an absolute fileName replaces the folder.
        /// </summary>
        public string DBPath(string fileName)
        {
            return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), fileName);
        }

        public Task<T> DeleteAsync<T>(T entity)
        {
            throw new NotImplementedException();
        }

        public Task<bool> InsertAsync<T>(T entity)
        {
            throw new NotImplementedException();
        }

        public Task<T> ReadAsync<T>(T entity)
        {
            throw new NotImplementedException();
        }

        public Task<T> UpdateAsync<T>(T entity)
        {
            throw new NotImplementedException();
        }
    }
}
