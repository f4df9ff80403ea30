/*
 * Migrates one config file: it loads the old type from a path under the current directory,
 * converts it through IOldConvert<TNew>.Convert, saves the new config and deletes the old file.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Common;
using ConvertFrom2_0Lib.Old;
using Gurock.SmartInspect;
using ZenreVex.Config;

namespace ConvertFrom2_0Lib
{
    public class ConfigConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TNew ConvertConfig<TOld, TNew>(string relativePath, ISaveLoadObjectService iLoadObjectService = null)
        where TOld : IOldConvert<TNew>
        where TNew : SingleFileObject<TNew>, new()
        {
            try
            {
                // A missing file returns default(TNew) without logging anything.
                if (!File.Exists(Environment.CurrentDirectory + relativePath))
                {
                    return default(TNew);
                }   
                // XML is the default loader; MainConverter passes a protobuf service for bet
                // sizing.
                var ser = iLoadObjectService ?? new SaveLoadObjectXML();
                var oldConfig = ser.LoadObject<TOld>(Environment.CurrentDirectory + relativePath);
                var newConfig = oldConfig.Convert();
                newConfig.Save();
                // The old file is removed only after Save returns, so a failure before this point
                // leaves it in place.
                FileHelper.RemoveIfExists(Environment.CurrentDirectory + relativePath);
                return newConfig;
            }
            catch (Exception ex)
            {
                // Any failure is logged with both type names and the path, and default(TNew) is
                // returned.
                Logger.Main.LogException($"Error when convert {typeof(TOld)} to {typeof(TNew)} from \n{relativePath}", ex);
                return default(TNew);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ZenreVex.Config.ConfigColorMarkers ConvertConfigColorMarkers()
        {
           return ConvertConfig<Old.ConfigColorMarkers, ZenreVex.Config.ConfigColorMarkers>("\\Config\\colorMarkers.cg");
        }
    }
}
