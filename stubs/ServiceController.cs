// Stand-in for Windows' System.ServiceProcess.ServiceController (the service control manager),
// which does not work on Linux. It knows the one service 59vFWManager, Stopped until started, and
// keeps its state in the data folder, so every pwsh session sees the same state.
using System;
using System.IO;
using LorreTro.CommonHelpers;

namespace System.ServiceProcess
{
    internal enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    internal class ServiceController : IDisposable
    {
        private const string KnownService = "59vFWManager";

        private readonly string stateFile;

        public ServiceController(string name)
        {
            if (name != KnownService)
                throw new InvalidOperationException(string.Format("Service {0} was not found on computer '.'.", name));
            stateFile = DataFolder.GetPath(name + ".status");
            Refresh();
        }

        public ServiceControllerStatus Status { get; private set; }

        public void Refresh()
        {
            Status = File.Exists(stateFile)
                ? (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(stateFile))
                : ServiceControllerStatus.Stopped;
        }

        public void Start()
        {
            if (Status == ServiceControllerStatus.Running)
                throw new InvalidOperationException("An instance of the service is already running.");
            File.WriteAllText(stateFile, ServiceControllerStatus.Running.ToString());
        }

        public void Stop()
        {
            if (Status == ServiceControllerStatus.Stopped)
                throw new InvalidOperationException("The service has not been started.");
            File.WriteAllText(stateFile, ServiceControllerStatus.Stopped.ToString());
        }

        public void Dispose()
        {
        }
    }
}
