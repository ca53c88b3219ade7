using System;
using System.Diagnostics;
using System.Globalization;
using System.ServiceModel;
using Common;

namespace ReminderSystem.SingleInstance
{
    /// <summary>
    /// The service of the running instance: a later start hands it its arguments over a named pipe
    /// and ends, so every reminder is shown by the one instance.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SingleInstanceService : ISingleInstanceService
    {
        #region Fields

        private static readonly Uri address = new Uri("net.pipe://localhost/" + CommandLineArgsProcessor.ProgramName);
        private static ServiceHost host;

        #endregion // Fields

        #region ISingleInstanceService Members

        /// <summary>
        /// The process id of the running instance.
        /// </summary>
        public string GetID()
        {
            return Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
        }

        public void SendArguments(string[] args)
        {
            CommandLineArgsProcessor.ProcessArgs(args);
        }

        #endregion // ISingleInstanceService Members

        #region Client and host

        /// <summary>
        /// Asks a running instance for its id and, if one answers, sends it the arguments.
        /// </summary>
        /// <returns>True when a running instance got the arguments; false when none answered.</returns>
        public static bool TrySendToRunningInstance(string[] args)
        {
            Logger.Log("Start TrySendToRunningInstance");
            ChannelFactory<ISingleInstanceService> factory =
                new ChannelFactory<ISingleInstanceService>(new NetNamedPipeBinding(), new EndpointAddress(address));
            bool sent;
            try
            {
                ISingleInstanceService runningInstance = factory.CreateChannel();
                Logger.Log("Running instance " + runningInstance.GetID());
                runningInstance.SendArguments(args);
                factory.Close();
                sent = true;
            }
            catch (Exception exception)
            {
                if (!(exception is CommunicationException || exception is TimeoutException))
                    throw;
                factory.Abort();
                sent = false;
            }
            Logger.Log("End TrySendToRunningInstance");
            return sent;
        }

        /// <summary>
        /// Makes this start the running instance that later starts find on the pipe.
        /// </summary>
        public static void Host()
        {
            Logger.Log("Start Host");
            host = new ServiceHost(new SingleInstanceService(), address);
            host.AddServiceEndpoint(typeof(ISingleInstanceService), new NetNamedPipeBinding(), "");
            host.Open();
            Logger.Log("End Host");
        }

        #endregion // Client and host
    }
}
