  /*
   * Static wrapper around one NLog logger that sends messages at six severity levels through a
   * shared class-level logger instance. Each level method does nothing when the logger is null, so
   * callers never need their own check. Flush pushes out messages held in buffering targets of the
   * current NLog configuration.
   */
  using System.Linq;
  
  namespace Telvalia.AppUpdaterCore
  {
      public static class Logger
      {
          /// <summary>
          /// Obtained once from NLog for this class. It is public and writable, so assigning null
          /// turns every level method into a no-op.
          /// </summary>
          public static NLog.Logger objLogger = NLog.LogManager.GetCurrentClassLogger();
          public static void Trace(string strMessage)
          {
              if (objLogger == null) return;
              objLogger.Trace(strMessage);
          }
  
          public static void Debug(string strMessage)
          {
              if (objLogger == null) return;
              objLogger.Debug(strMessage);
          }
          public static void Info(string strMessage)
          {
              if (objLogger == null) return;
              objLogger.Info(strMessage);
          }
          public static void Warn(string strMessage)
          {
              if (objLogger == null) return;
              objLogger.Warn(strMessage);
          }
          public static void Error(string strMessage)
          {
              if (objLogger == null) return;
              objLogger.Error(strMessage);
          }
          public static void Fatal(string strMessage)
          {
              if (objLogger == null) return;
              objLogger.Fatal(strMessage);
          }

          public static void Flush()
          {
              // Flushes only BufferingTargetWrapper targets; other targets are left untouched, and
              // the empty continuation ignores any flush error.
              NLog.LogManager.Configuration.AllTargets.OfType<NLog.Targets.Wrappers.BufferingTargetWrapper>().ToList().ForEach(b => b.Flush(e => { }));
          }
      }
  }
