/*
 * Two interfaces declare the same six members for running procedures named by string.
 * CreateParameter builds a DbParameter, and the other members take arrays of these. The Execute
 * methods differ only in what they hand back: nothing, a DataSet with named tables, a DataTable, a
 * single DataRow, or a scalar object.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Privobex.Data
{
    public interface IDataFactory
    {
        /// <summary>
        /// Builds one parameter from its name, type, size, direction and value, ready to go into
        /// the arrays the Execute members accept.
        /// </summary>
        DbParameter CreateParameter(string parameterName, DbType dbType, int size, ParameterDirection direction, object value);
        void ExecuteNonQuery(string storedProcName, DbParameter[] parameters);
        /// <summary>
        /// The tableNames array is passed alongside the procedure, so callers name the tables of
        /// the returned DataSet.
        /// </summary>
        DataSet ExecuteDataSet(string storedProcName, string[] tableNames, DbParameter[] parameters);
        DataTable ExecuteDataTable(string storedProcName, DbParameter[] parameters);
        DataRow ExecuteDataRow(string storedProcName, DbParameter[] parameters);
        Object ExecuteScalar(string storedProcName, DbParameter[] parameters);
    }

    /// <summary>
    /// Defines a set of methods used to execute database procedures.
    /// </summary>
    public interface IDatabaseExecutor
    {
        DbParameter CreateParameter(string parameterName, DbType dbType, int size, ParameterDirection direction, object value);
        void ExecuteNonQuery(string storedProcName, DbParameter[] parameters);
        DataSet ExecuteDataSet(string storedProcName, string[] tableNames, DbParameter[] parameters);
        DataTable ExecuteDataTable(string storedProcName, DbParameter[] parameters);
        DataRow ExecuteDataRow(string storedProcName, DbParameter[] parameters);
        Object ExecuteScalar(string storedProcName, DbParameter[] parameters);
    }
}
