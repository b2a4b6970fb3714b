// What the calling web panel does: its own context and data stores, the procedure on them, then its messages.
using System;
using GeneXus.Application;
using GeneXus.Programs;

GxContext context = new GxContext();
GeneXus.Data.NTier.DataStoreUtil.LoadDataStores(context);
// Each argument must parse as a long; a missing or non-numeric one throws before anything runs.
new prc_act_eliminar_actividad(context).execute(long.Parse(args[0]), long.Parse(args[1]), long.Parse(args[2]));
foreach (string msg in context.GX_msglist) Console.WriteLine(msg);
context.CloseConnections();
