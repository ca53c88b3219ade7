/*
 * WCF service contract for querying an instance's ID and sending it arguments; SendArguments is
 * one-way, so callers get no reply.
 */
using System.ServiceModel;

namespace ReminderSystem.SingleInstance
{
    [ServiceContract]
    public interface ISingleInstanceService
    {
        [OperationContract]
        string GetID();

        [OperationContract(IsOneWay = true)]
        void SendArguments(string[] args);
    }
}
