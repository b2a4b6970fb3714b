// Stand-in for the GeneXus .NET runtime, which no registry here serves: only the members that the procedure calls.
// Its data stores run the cursors' SQL Server statements on SQLite through Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using Microsoft.Data.Sqlite;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;

namespace GeneXus.Application {
	public class MsgList : List<string>
	{
		public void addItem( string msg ) => Add(msg);
	}

	public interface IGxContext
	{
		int Gx_err { get; set; }
		MsgList GX_msglist { get; }
		IGxDataStore GetDataStore( string id );
		void SetDefaultTheme( string theme );
		void SetSubmitInitialConfig( IGxContext context );
		void CommitDataStores( string callerName, IDataStoreProvider provider );
		void CloseConnections( );
	}

	public class GxContext : IGxContext
	{
		Dictionary<string, IGxDataStore> dataStores = new Dictionary<string, IGxDataStore>();
		string theme;
		public int Gx_err { get; set; }
		public MsgList GX_msglist { get; } = new MsgList();
		public IGxDataStore GetDataStore( string id )
		{
			if ( ! dataStores.ContainsKey(id) ) dataStores[id] = new GxDataStore();
			return dataStores[id];
		}
		public void SetDefaultTheme( string theme ) => this.theme = theme;
		// The run needs the caller's databases; the rest of a real context (session, client) the stand-in does not hold.
		public void SetSubmitInitialConfig( IGxContext context )
		{
			foreach (var ds in ((GxContext)context).dataStores)
				if ( ds.Value.Database != null ) GetDataStore(ds.Key).Database = ds.Value.Database;
		}
		public void CommitDataStores( string callerName, IDataStoreProvider provider )
		{
			foreach (var ds in dataStores.Values) ds.Commit();
		}
		public void CloseConnections( )
		{
			foreach (var ds in dataStores.Values) ds.Close();
		}
	}
}

namespace GeneXus.Procedure {
	public abstract class GXProcedure
	{
		protected IGxContext context;
		protected bool IsMain;
		protected MsgList GX_msglist => context.GX_msglist;
		public abstract void initialize( );
		public abstract void cleanup( );
		// A real runtime ends a main program's session here; the stand-in has nothing left to end.
		protected void exitApplication( )
		{
		}
		public static WaitCallback PropagateCulture( WaitCallback callback )
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			return state => { CultureInfo.CurrentCulture = culture; callback(state); };
		}
	}
}

namespace GeneXus.Utils {
	public static class GXUtil
	{
		public static void SaveToEventLog( string source, Exception e ) => Console.Error.WriteLine(source + ": " + e);
	}
}

namespace GeneXus.Data {
	public enum GxErrorMask { GX_NOMASK = 0, GX_MASKLOOPLOCK = 1 }
	public enum GxCacheFrequency { OFF }

	public class GxSmartCacheProvider
	{
		public Dictionary<string, DateTime> Updated { get; } = new Dictionary<string, DateTime>();
		public void SetUpdated( string table ) => Updated[table] = DateTime.UtcNow;
	}

	public interface IGxDataStore
	{
		string Database { get; set; }
		GxSmartCacheProvider SmartCacheProvider { get; }
		SqliteCommand NewCommand( string stmt );
		void Commit( );
		void Close( );
	}

	// One SQLite database, named by the setting GX_DATASTORE_<name>; its statements run in one transaction until Commit.
	public class GxDataStore : IGxDataStore
	{
		SqliteConnection connection;
		SqliteTransaction transaction;
		public string Database { get; set; }
		public GxSmartCacheProvider SmartCacheProvider { get; } = new GxSmartCacheProvider();
		public SqliteCommand NewCommand( string stmt )
		{
			if ( connection == null )
			{
				connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Database, Mode = SqliteOpenMode.ReadWrite }.ToString());
				connection.Open();
			}
			transaction ??= connection.BeginTransaction();
			SqliteCommand cmd = connection.CreateCommand();
			cmd.CommandText = stmt;
			cmd.Transaction = transaction;
			return cmd;
		}
		public void Commit( )
		{
			transaction?.Commit();
			transaction = null;
		}
		public void Close( )
		{
			transaction?.Dispose();
			connection?.Dispose();
			transaction = null;
			connection = null;
		}
	}
}

namespace GeneXus.Data.NTier {
	public static class DataStoreUtil
	{
		public static void LoadDataStores( IGxContext context )
		{
			foreach (DictionaryEntry setting in Environment.GetEnvironmentVariables())
				if ( ((string)setting.Key).StartsWith("GX_DATASTORE_") )
					context.GetDataStore(((string)setting.Key).Substring(13)).Database = (string)setting.Value;
		}
	}

	public interface IFieldGetter
	{
		long getLong( int id );
		string getVarchar( int id );
		bool wasNull( int id );
	}

	public interface IFieldSetter
	{
		void SetParameter( int id, Object value );
		void setNull( int id, SqlDbType type );
	}

	public interface IDataStoreHelper
	{
		string getDataStoreName( );
		CursorDef[] getCursors( );
		void getResults( int cursor, IFieldGetter rslt, Object[] buf );
		void setParameters( int cursor, IFieldSetter stmt, Object[] parms );
	}

	public class DataStoreHelperBase
	{
		public virtual string getDataStoreName( ) => "Default";
	}

	public interface IDataStoreProvider
	{
		void execute( int cursor, Object[] parms );
		int getStatus( int cursor );
		void close( int cursor );
	}

	public class DataStoreProvider : IDataStoreProvider, IFieldGetter, IFieldSetter
	{
		IGxDataStore dataStore;
		IDataStoreHelper helper;
		Object[][] buffers;
		CursorDef[] cursors;
		SqliteDataReader[] readers;
		int[] status;
		int current;
		SqliteCommand command;

		public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
		{
			this.helper = helper;
			this.buffers = buffers;
			dataStore = context.GetDataStore(helper.getDataStoreName());
			cursors = helper.getCursors();
			readers = new SqliteDataReader[cursors.Length];
			status = new int[cursors.Length];
		}

		// SQLite takes the statement as generated, but for SQL Server's table hint; status 101: no more rows.
		public void execute( int cursor, Object[] parms )
		{
			current = cursor;
			command = dataStore.NewCommand(cursors[cursor].Stmt.Replace(" WITH (UPDLOCK)", ""));
			helper.setParameters(cursor, this, parms);
			if ( cursors[cursor].IsSelect )
			{
				readers[cursor] = command.ExecuteReader();
				status[cursor] = readers[cursor].Read() ? 0 : 101;
				if ( status[cursor] == 0 ) helper.getResults(cursor, this, buffers[cursor]);
			}
			else
			{
				command.ExecuteNonQuery();
			}
		}

		public int getStatus( int cursor ) => status[cursor];

		public void close( int cursor )
		{
			readers[cursor]?.Dispose();
			readers[cursor] = null;
		}

		SqliteDataReader Row => readers[current];
		public long getLong( int id ) => Row.IsDBNull(id - 1) ? 0 : Row.GetInt64(id - 1);
		public string getVarchar( int id ) => Row.IsDBNull(id - 1) ? "" : Row.GetString(id - 1);
		public bool wasNull( int id ) => Row.IsDBNull(id - 1);

		public void SetParameter( int id, Object value ) => command.Parameters.AddWithValue((string)((Object[])cursors[current].Parms[id - 1])[0], value);
		public void setNull( int id, SqlDbType type ) => SetParameter(id, DBNull.Value);
	}
}

namespace GeneXus.Data.NTier.ADO {
	public class CursorDef
	{
		public string Stmt;
		public Object[] Parms;
		public bool IsSelect;

		public CursorDef( string name, string stmt, bool hold, GxErrorMask errMask, bool hasNested, IDataStoreHelper parent, Object[] parms, int fetchSize, GxCacheFrequency cacheFrequency, bool forUpdate, bool hasNestedCursors ) : this(name, stmt, errMask, parms)
		{
			IsSelect = true;
		}

		public CursorDef( string name, string stmt, GxErrorMask errMask, Object[] parms )
		{
			Stmt = stmt;
			Parms = parms;
		}
	}
}
