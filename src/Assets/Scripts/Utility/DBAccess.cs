/*
 * Holds one SQLite connection and runs SQL text on it. OpenDB opens a connection to a file path,
 * and every other method uses that connection, so OpenDB must run first. Each command is created
 * from the connection, given its text, transaction and parameters, executed and then disposed. The
 * overloads without a transaction pass null. CloseDB releases the connection.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Data;
using Mono.Data.Sqlite;

[System.Serializable]
public class DBAccess{
	
	[System.NonSerialized]
	private static SqliteParameter[] gm_emptySqliteParameter = new SqliteParameter[0];
	
    private IDbConnection _dbcon;
	
	public virtual IDbConnection getDbCon() {return _dbcon;}
	
	public virtual void OpenDB( string p )
	{
		string cs = "Data Source="+p;
		IDbConnection conn = null;
		try
		{
			conn = new SqliteConnection(cs);
			conn.Open(); 
		}
		catch(System.Exception)
		{
			conn.Dispose();
			throw;
		}
	
		//close former connection if any
		if(_dbcon!=null)
			_dbcon.Dispose();
		// The old connection is disposed only after the new one has opened, so a failed open
		// leaves the previous connection in use.
		_dbcon=conn;
	}
	
	public virtual int ExecuteNonQuery(string cmdText,SqliteParameter[] @params)
	{
		return ExecuteNonQuery((IDbTransaction)null,cmdText,@params);
	}
	public virtual int ExecuteNonQuery(IDbTransaction trans,string cmdText,SqliteParameter[] @params)
	{
		IDbCommand cmd=getDbCon().CreateCommand();
		PrepareCommand(trans,cmd,cmdText,@params);
		int ret=cmd.ExecuteNonQuery();
		cmd.Dispose();
		return ret;
	}
	/// <summary>
	/// Makes one parameter per name and attaches it to cmd. A null name array gives the shared
	/// empty array, so the command runs without parameters.
	/// </summary>
	SqliteParameter[]  __initParamNameArray(IDbCommand cmd ,string[] paramsName)
	{
		if(paramsName == null)
			return	gm_emptySqliteParameter;
		else
		{
			SqliteParameter[] ps = new SqliteParameter[paramsName.Length];
			for(int i=0;i!=paramsName.Length;++i){
				ps[i] = new SqliteParameter();
				ps[i].ParameterName = paramsName[i];
				cmd.Parameters.Add(ps[i]);
			}
			return ps;
		}
	}
	public virtual void ExecuteNonQueryV(IDbTransaction trans,string cmdText,IEnumerable dats,string[] paramsName,Func<object,int,string,object> getData)
	{
		IDbCommand cmd=getDbCon().CreateCommand();
		try{
			cmd.Connection = _dbcon;
			cmd.CommandText = cmdText;
			cmd.CommandType= CommandType.Text;
			cmd.Transaction = trans;
			SqliteParameter[] parms = __initParamNameArray(cmd,paramsName);
			foreach(var dat in dats){
				int i = 0;
				foreach(SqliteParameter p in parms){
					p.Value = getData(dat,i,p.ParameterName);
					++i;
				}
					cmd.ExecuteNonQuery();
			}
		}
		catch(Exception e){	KBN.UnityNet.reportErrorToServer("ExecuteNonQueryV.Exception",null,null,e.ToString(),false); }
		finally{cmd.Dispose();}
	}
	
	public virtual IDataReader ExcuteReader(string cmdText,SqliteParameter[] @params)
	{
		return ExcuteReader((IDbTransaction)null,cmdText,@params);	
	}
	
	public virtual IDataReader ExcuteReader(IDbTransaction trans,string cmdText,SqliteParameter[] @params)
	{
		IDbCommand cmd=null;
		try
		{
			cmd=getDbCon().CreateCommand();
			PrepareCommand(trans,cmd,cmdText,@params);
			return cmd.ExecuteReader();
		}
		finally
		{
			if(cmd!=null)
				cmd.Dispose();
		}

	}
	
	public virtual int ExecuteScalar(string cmdText,SqliteParameter[] @params)
	{
		return ExecuteScalar((IDbTransaction)null,cmdText,@params);
	}
	
	public virtual int ExecuteScalar(IDbTransaction trans,string cmdText,SqliteParameter[] @params)
	{
		IDbCommand cmd=null;
		try
		{
			cmd=getDbCon().CreateCommand();
			PrepareCommand(trans,cmd,cmdText,@params);
			object ret=cmd.ExecuteScalar();
			// A null result becomes 0, and a value outside the int range throws an
			// OverflowException.
			return	System.Convert.ToInt32(ret);
		}
		finally
		{
			if(cmd!=null)
				cmd.Dispose();
		}
		
	}
	
	void  PrepareCommand(IDbCommand cmd,string cmdText,SqliteParameter[] @params)
    {	PrepareCommand( (IDbTransaction)null, cmd, cmdText, @params ); }
	void  PrepareCommand(IDbTransaction trans, IDbCommand cmd,string cmdText,SqliteParameter[] @params)
	{
		// Reopens the connection if it is no longer open before any command uses it.
		if(_dbcon.State!=ConnectionState.Open)		//connection lost
			_dbcon.Open();
		cmd.Connection=_dbcon;
		cmd.CommandText=cmdText;
		cmd.CommandType=CommandType.Text;
		cmd.Transaction=trans;
		if(@params!=null)
			for(int i=0;i<@params.Length;i++)
				cmd.Parameters.Add(@params[i]);
	}
	
	
	public virtual void CreateTable(String name, UnityScript.Lang.Array col, UnityScript.Lang.Array colType, bool isPrimary)
	{	CreateTable((IDbTransaction)null,name,col,colType,isPrimary);	}
	public virtual void CreateTable(IDbTransaction trans, String name, UnityScript.Lang.Array col, UnityScript.Lang.Array colType, bool isPrimary)
	{
		string query;
	    // For col ["id","name"], colType ["INTEGER","TEXT"] and isPrimary true, this builds
	    // "CREATE TABLE t(id INTEGER PRIMARY KEY, name TEXT)". Only the first column can be the
	    // key, and colType must have an entry for every column.
	    query = "CREATE TABLE " + name +
	            "("+col[0]+" "+colType[0]+((isPrimary == true)? " PRIMARY KEY":string.Empty);
	    for(var i=1; i < col.length; i++) {
	        query += ", " +col[i] + " "+ colType[i];
	    }
		query +="" + ")";
		IDbCommand cmd = getDbCon().CreateCommand();
		PrepareCommand(trans,cmd,query,null);
		cmd.ExecuteNonQuery();
		cmd.Dispose();
	}
	
	public virtual void CloseDB()
	{		
		//close connection
		if(_dbcon!=null)
		{
			_dbcon.Dispose();
			_dbcon=null;
		}

		System.GC.Collect();
	}
}
