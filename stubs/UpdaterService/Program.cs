// Stand-in for the file-library updater service (not the real service): starts
// AppUpdaterService on net.tcp://127.0.0.1:<port>/ over a folder and runs until killed.
using System;
using System.Threading;

namespace UpdaterService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int iPort;
            if (args.Length != 2 || !int.TryParse(args[0], out iPort))
            {
                Console.Error.WriteLine("usage: UpdaterService.exe <port> <folder>");
                return 2;
            }
            var objHost = AppUpdaterService.StartHost(iPort, args[1]);
            Console.WriteLine("UpdaterService stand-in listening on net.tcp://127.0.0.1:{0}/ serving {1}", iPort, args[1]);
            Thread.Sleep(Timeout.Infinite);
            GC.KeepAlive(objHost);
            return 0;
        }
    }
}
