/*
 * Sets the TARE_ACT_EST_REG column of one TMTAREAS30 row, picked by its TABL_ID, TARE_ID and
 * TARE_ACT_ID, to "E" and queues a warning message with that row's description. execute stores the
 * three ids and does the work on the calling thread, while executeSubmit copies them into a new
 * instance and runs it on a thread-pool thread. executePrivate reads the row through cursor 0
 * under an update lock, writes it back through cursor 1, marks the table as updated in the smart
 * cache and then calls cleanup to commit. The helper class supplies both SQL statements and maps
 * parameters and result columns to and from the procedure's arrays.
 */
using System;
using System.Data;
using GeneXus.Data;
using GeneXus.Data.NTier;

namespace GeneXus.Programs {
	public class prc_act_eliminar_actividad : GeneXus.Procedure.GXProcedure
	{
		public prc_act_eliminar_actividad( )
		{
			// A standalone instance builds its own context; IsMain set to true makes cleanup close
			// that context's connections.
			context = new GeneXus.Application.GxContext();
			GeneXus.Data.NTier.DataStoreUtil.LoadDataStores( context);
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
			IsMain = true;
			context.SetDefaultTheme("TemaAdminLTE");
		}

		/// <summary>
		/// A nested call shares the caller's context, and IsMain set to false leaves the
		/// connections open for the caller.
		/// </summary>
		public prc_act_eliminar_actividad(GeneXus.Application.IGxContext context)
		{
			this.context = context;
			IsMain = false;
			dsAFPrivado = context.GetDataStore("AFPrivado");
			dsDefault = context.GetDataStore("Default");
		}

		public void release( )
		{
		}

		public void execute( long aP0_TABL_ID ,
		                     long aP1_TARE_ID ,
		                     long aP2_TARE_ACT_ID )
		{
			this.AV8TABL_ID = aP0_TABL_ID;
			this.AV9TARE_ID = aP1_TARE_ID;
			this.AV10TARE_ACT_ID = aP2_TARE_ACT_ID;
			// initialize must come before executePrivate, because it creates pr_default and the
			// result buffers that cursor 0 fills.
			initialize();
			executePrivate();
		}

		public void executeSubmit( long aP0_TABL_ID ,
		                           long aP1_TARE_ID ,
		                           long aP2_TARE_ACT_ID )
		{
			prc_act_eliminar_actividad objprc_act_eliminar_actividad;
			objprc_act_eliminar_actividad = new prc_act_eliminar_actividad();
			objprc_act_eliminar_actividad.AV8TABL_ID = aP0_TABL_ID;
			objprc_act_eliminar_actividad.AV9TARE_ID = aP1_TARE_ID;
			objprc_act_eliminar_actividad.AV10TARE_ACT_ID = aP2_TARE_ACT_ID;
			// SetSubmitInitialConfig gives the new instance's own context the settings of this
			// caller's context before it is handed to another thread.
			objprc_act_eliminar_actividad.context.SetSubmitInitialConfig(context);
			objprc_act_eliminar_actividad.initialize();
			// The new instance is passed as the state object, so executePrivateCatch runs that
			// copy's executePrivate, not this instance's.
			System.Threading.ThreadPool.QueueUserWorkItem(GeneXus.Procedure.GXProcedure.PropagateCulture(new System.Threading.WaitCallback (executePrivateCatch)),objprc_act_eliminar_actividad);
		}

		private void executePrivateCatch(Object stateInfo)
		{
			try
			{
				((prc_act_eliminar_actividad)stateInfo).executePrivate();
			}
			catch (Exception e)
			{
				// The exception is logged and then rethrown on the worker thread, so the caller of
				// executeSubmit never sees it.
				GeneXus.Utils.GXUtil.SaveToEventLog("Design", e);
				throw;
			}
		}

		void executePrivate( )
		{
			/* Using cursor P00382 */
			pr_default.execute(0, new Object[] {AV8TABL_ID, AV9TARE_ID, AV10TARE_ACT_ID});
			// The break at the end of the body means at most one matching row is handled, even if
			// the cursor could return more.
			while ( (pr_default.getStatus(0) != 101) )
			{
				// Each value is read from element 0 of the arrays that getResults fills for the
				// fetched row.
				A130TARE_ACT_ID = P00382_A130TARE_ACT_ID[0];
				A122TARE_ID = P00382_A122TARE_ID[0];
				A71TABL_ID = P00382_A71TABL_ID[0];
				A133TARE_ACT_EST_REG = P00382_A133TARE_ACT_EST_REG[0];
				n133TARE_ACT_EST_REG = P00382_n133TARE_ACT_EST_REG[0];
				A582TARE_ACT_DESCRIPCION = P00382_A582TARE_ACT_DESCRIPCION[0];
				n582TARE_ACT_DESCRIPCION = P00382_n582TARE_ACT_DESCRIPCION[0];
				A133TARE_ACT_EST_REG = "E";
				// Clearing the null flag makes setParameters bind "E" to the first parameter
				// instead of NULL.
				n133TARE_ACT_EST_REG = false;
				GX_msglist.addItem("La actividad <B>"+A582TARE_ACT_DESCRIPCION+"</B> se ha eliminado [[warning]]");
				/* Using cursor P00383 */
				pr_default.execute(1, new Object[] {n133TARE_ACT_EST_REG, A133TARE_ACT_EST_REG, A71TABL_ID, A122TARE_ID, A130TARE_ACT_ID});
				// Cursor 1 was just run with the null flag, the new value and then the three keys,
				// the order that setParameters case 1 reads them in.
				pr_default.close(1);
				// Marks TMTAREAS30 as updated in the smart cache of the default data store after
				// the row is written.
				dsDefault.SmartCacheProvider.SetUpdated("TMTAREAS30");
				break;
			}
			pr_default.close(0);
			// cleanup runs and commits whether or not any row matched the ids.
			cleanup();
		}

		public override void cleanup( )
		{
			// The commit comes before the connections are closed, and it releases the UPDLOCK
			// taken by cursor 0.
			context.CommitDataStores("prc_act_eliminar_actividad",pr_default);
			CloseOpenCursors();
			if (IsMain)
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors()
		{
		}

		public override void initialize( )
		{
			// These one-element arrays are the same objects passed to DataStoreProvider below, so
			// getResults writes straight into them.
			P00382_A130TARE_ACT_ID = new long[1] ;
			P00382_A122TARE_ID = new long[1] ;
			P00382_A71TABL_ID = new long[1] ;
			P00382_A133TARE_ACT_EST_REG = new string[] {""} ;
			P00382_n133TARE_ACT_EST_REG = new bool[] {false} ;
			P00382_A582TARE_ACT_DESCRIPCION = new string[] {""} ;
			P00382_n582TARE_ACT_DESCRIPCION = new bool[] {false} ;
			A133TARE_ACT_EST_REG = "";
			A582TARE_ACT_DESCRIPCION = "";
			// The second buffer set is empty because the UPDATE cursor returns no columns.
			pr_default = new DataStoreProvider(context, new prc_act_eliminar_actividad__default(),
				new Object[][] {
					new Object[] {
					P00382_A130TARE_ACT_ID, P00382_A122TARE_ID, P00382_A71TABL_ID, P00382_A133TARE_ACT_EST_REG, P00382_n133TARE_ACT_EST_REG, P00382_A582TARE_ACT_DESCRIPCION, P00382_n582TARE_ACT_DESCRIPCION
					}
					, new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private bool n133TARE_ACT_EST_REG ;
		private bool n582TARE_ACT_DESCRIPCION ;
		private long AV8TABL_ID ;
		private long AV9TARE_ID ;
		private long AV10TARE_ACT_ID ;
		private long A130TARE_ACT_ID ;
		private long A122TARE_ID ;
		private long A71TABL_ID ;
		private GeneXus.Data.IGxDataStore dsAFPrivado ;
		private GeneXus.Data.IGxDataStore dsDefault ;
		private string A133TARE_ACT_EST_REG ;
		private string A582TARE_ACT_DESCRIPCION ;
		private GeneXus.Data.NTier.IDataStoreProvider pr_default ;
		private long[] P00382_A130TARE_ACT_ID ;
		private long[] P00382_A122TARE_ID ;
		private long[] P00382_A71TABL_ID ;
		private string[] P00382_A133TARE_ACT_EST_REG ;
		private bool[] P00382_n133TARE_ACT_EST_REG ;
		private string[] P00382_A582TARE_ACT_DESCRIPCION ;
		private bool[] P00382_n582TARE_ACT_DESCRIPCION ;
	}

	public class prc_act_eliminar_actividad__default : GeneXus.Data.NTier.DataStoreHelperBase, GeneXus.Data.NTier.IDataStoreHelper
	{
		/// <summary>
		/// Being static, the definitions are built once and shared by every instance; the null
		/// check in cursorDefinitions prevents rebuilding them.
		/// </summary>
		private static GeneXus.Data.NTier.ADO.CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			 {
				 Object[] prmP00382;
				 prmP00382 = new Object[] {
				new Object[] {"@AV8TABL_ID",SqlDbType.Decimal,10,0} ,
				new Object[] {"@AV9TARE_ID",SqlDbType.Decimal,10,0} ,
				new Object[] {"@AV10TARE_ACT_ID",SqlDbType.Decimal,10,0}
				};
				 Object[] prmP00383;
				 prmP00383 = new Object[] {
				new Object[] {"@TARE_ACT_EST_REG",SqlDbType.NVarChar,1,0} ,
				new Object[] {"@TABL_ID",SqlDbType.Decimal,10,0} ,
				new Object[] {"@TARE_ID",SqlDbType.Decimal,10,0} ,
				new Object[] {"@TARE_ACT_ID",SqlDbType.Decimal,10,0}
				};
				// UPDLOCK keeps the selected row locked against other updaters between the read
				// and the UPDATE.
				def= new GeneXus.Data.NTier.ADO.CursorDef[] {
					new GeneXus.Data.NTier.ADO.CursorDef("P00382", "SELECT [TARE_ACT_ID], [TARE_ID], [TABL_ID], [TARE_ACT_EST_REG], [TARE_ACT_DESCRIPCION] FROM [TMTAREAS30] WITH (UPDLOCK) WHERE [TABL_ID] = @AV8TABL_ID and [TARE_ID] = @AV9TARE_ID and [TARE_ACT_ID] = @AV10TARE_ACT_ID ORDER BY [TABL_ID], [TARE_ID], [TARE_ACT_ID] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00382,1, GxCacheFrequency.OFF ,true,true )
					,new GeneXus.Data.NTier.ADO.CursorDef("P00383", "UPDATE [TMTAREAS30] SET [TARE_ACT_EST_REG]=@TARE_ACT_EST_REG  WHERE [TABL_ID] = @TABL_ID AND [TARE_ID] = @TARE_ID AND [TARE_ACT_ID] = @TARE_ACT_ID", GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK,prmP00383)
				};
			 }
		}

		public GeneXus.Data.NTier.ADO.CursorDef[] getCursors( )
		{
			cursorDefinitions();
			return def;
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
					// Columns 1 to 5 follow the SELECT list, and each wasNull result goes into the
					// flag after its value, so buffers 4 and 6 hold the null flags.
					case 0 :
					((long[]) buf[0])[0] = rslt.getLong(1);
					((long[]) buf[1])[0] = rslt.getLong(2);
					((long[]) buf[2])[0] = rslt.getLong(3);
					((string[]) buf[3])[0] = rslt.getVarchar(4);
					((bool[]) buf[4])[0] = rslt.wasNull(4);
					((string[]) buf[5])[0] = rslt.getVarchar(5);
					((bool[]) buf[6])[0] = rslt.wasNull(5);
					return;
			}
		}

		public void setParameters( int cursor ,
									IFieldSetter stmt ,
									Object[] parms )
		{
			switch ( cursor )
			{
					// The ids are bound in the same order as the WHERE clause parameters of cursor
					// 0.
					case 0 :
					stmt.SetParameter(1, (long)parms[0]);
					stmt.SetParameter(2, (long)parms[1]);
					stmt.SetParameter(3, (long)parms[2]);
					return;
					case 1 :
					// parms[0] is the null flag and parms[1] the value; parms[2] to parms[4] are
					// the key columns.
					if ( (bool)parms[0] )
					{
						stmt.setNull( 1 , SqlDbType.NVarChar );
					}
					else
					{
						stmt.SetParameter(1, (string)parms[1]);
					}
					stmt.SetParameter(2, (long)parms[2]);
					stmt.SetParameter(3, (long)parms[3]);
					stmt.SetParameter(4, (long)parms[4]);
					return;
			}
		}
	}
}
