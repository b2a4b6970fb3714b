/*
 * Runs the procedure on a fresh SQLite file built from TMTAREAS30.sql and seeded with three
 * activities of task 10, then reads their states back over a separate connection. The first test
 * expects absent activity 9 to leave the rows, the messages and the cache record alone, and
 * expects activity 2 to turn to E with one warning naming it. The second test expects
 * executeSubmit to mark activity 3 in the background.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Programs;
using Microsoft.Data.Sqlite;
using Xunit;

public class prc_act_eliminar_actividadTests
{
	// A database made from the schema, with three activities of task 10; the setting points the data store Default at it.
	static string NewDatabase( )
	{
		string path = Path.GetTempFileName();
		using SqliteConnection db = new SqliteConnection("Data Source=" + path);
		db.Open();
		SqliteCommand cmd = db.CreateCommand();
		cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TMTAREAS30.sql")) + "INSERT INTO TMTAREAS30 VALUES (1,10,1,'Revisar planos','A'),(1,10,2,'Comprar cemento','A'),(1,10,3,NULL,NULL);";
		cmd.ExecuteNonQuery();
		Environment.SetEnvironmentVariable("GX_DATASTORE_Default", path);
		return path;
	}

	// TARE_ACT_EST_REG of each activity, read through a connection of its own.
	static string States( string path )
	{
		using SqliteConnection db = new SqliteConnection("Data Source=" + path);
		db.Open();
		SqliteCommand cmd = db.CreateCommand();
		// Each row gives one character in activity order, and a null state shows as '-', so the
		// seeded rows read "AA-".
		cmd.CommandText = "SELECT group_concat(ifnull(TARE_ACT_EST_REG, '-'), '') FROM (SELECT * FROM TMTAREAS30 ORDER BY TARE_ACT_ID)";
		return (string)cmd.ExecuteScalar();
	}

	[Fact]
	public void ExecuteMarksOnlyThatActivityDeleted( )
	{
		string path = NewDatabase();
		GxContext context = new GxContext();
		// This must follow NewDatabase, whose GX_DATASTORE_Default setting names the file that
		// this context opens.
		DataStoreUtil.LoadDataStores(context);

		new prc_act_eliminar_actividad(context).execute(1, 10, 9);
		Assert.Equal("AA-", States(path));
		Assert.Empty(context.GX_msglist);
		Assert.Empty(context.GetDataStore("Default").SmartCacheProvider.Updated);

		new prc_act_eliminar_actividad(context).execute(1, 10, 2);
		Assert.Equal("AE-", States(path));
		Assert.Equal(new List<string> { "La actividad <B>Comprar cemento</B> se ha eliminado [[warning]]" }, context.GX_msglist);
		Assert.Contains("TMTAREAS30", context.GetDataStore("Default").SmartCacheProvider.Updated.Keys);
		context.CloseConnections();
	}

	[Fact]
	public void ExecuteSubmitMarksTheActivityDeletedInTheBackground( )
	{
		string path = NewDatabase();
		GxContext context = new GxContext();
		DataStoreUtil.LoadDataStores(context);

		new prc_act_eliminar_actividad(context).executeSubmit(1, 10, 3);
		// Polls up to 100 times, 100 ms apart, because the background run may finish after this
		// point.
		for (int i = 0; i < 100 && States(path) != "AAE"; i++) Thread.Sleep(100);
		Assert.Equal("AAE", States(path));
	}
}
