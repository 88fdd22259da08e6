using System.ServiceProcess;

namespace syveNor
{
    static class Program
    {

        static void Main()
        {
            ServiceBase[] ServicesToRun
            = new ServiceBase[]
            {
                new syveNor.Service1()
            };
            ServiceBase.Run(ServicesToRun);

        }
    }
}
