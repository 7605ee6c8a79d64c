/*
 * Sends an atom's execution parameters as one message to a configured queue and, unless the atom
 * is one-way, reports the message's generated identifier through the generator. The constructor
 * copies the checked settings from the configuration element, so later edits to that element do
 * not reach this executor. Execute builds a Message from those settings, sends it through a queue
 * opened on the format name, and then writes header, detail and footer to the generator.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Messaging;
using System.Data;
using System.Configuration;

using MS.Services.Configuration;
using MS.Services.Configuration.Executors;
using MS.Services.Properties;

namespace MS.Services.Executors
{
    [ConfigurationElementType(typeof(MSMQExecutorData))]
    public class MSMQExecutor : BaseExecutor
    {
        string formatName;

        string administrationQueue;
        string responseQueue;

        MessagePriority priority;
        int timeout;
        bool recoverable;
        bool useJournaling;
        AcknowledgeTypes acknowledgeTypes;

        public MSMQExecutor(ExecutorData executorData)
        {
            MSMQExecutorData msmqExecutorData = executorData as MSMQExecutorData;
            // Null and empty format names are reported with separate resource messages, each
            // formatted with the element's name.
            if (msmqExecutorData.FormatName == null)
            {
                throw new ConfigurationErrorsException(String.Format(Resources.MSMQFormatNameNullException, msmqExecutorData.Name));
            }
            if (msmqExecutorData.FormatName.Length == 0)
            {
                throw new ConfigurationErrorsException(String.Format(Resources.MSMQFormatNameEmptyException, msmqExecutorData.Name));
            }
            this.formatName = msmqExecutorData.FormatName;
            this.priority = msmqExecutorData.Priority;
            this.timeout = msmqExecutorData.Timeout;
            this.recoverable = msmqExecutorData.Recoverable;
            this.useJournaling = msmqExecutorData.UseJournaling;
            this.acknowledgeTypes = msmqExecutorData.AcknowledgeTypes;
            this.administrationQueue = msmqExecutorData.AdministrationQueue;
            this.responseQueue = msmqExecutorData.ResponseQueue;
        }

        public override void Execute(AtomData atom, IBriteZaContext context, IGenerator generator)
        {
            Message message = new Message();
            String guid;

            // The GUID ends the label, as in "Orders.Submit.<guid>", and is also the value written
            // back to the caller, so a sent message can be matched to its result.
            guid = Guid.NewGuid().ToString();
            message.Label = context.ServiceName + "." + atom.Name + "." + guid;
            message.Body = context.Parameters.ExecutionCollection;
            // The parameter collection is serialized in binary, so a receiver must read it with
            // the same formatter.
            message.Formatter = new BinaryMessageFormatter();
            message.UseDeadLetterQueue = true; ;
            // The timeout counts whole seconds; 0 or less leaves TimeToBeReceived at its default.
            if (timeout > 0)
            {
                message.TimeToBeReceived = new TimeSpan(0, 0, 0, timeout, 0); ;
            }
            message.Priority = priority;
            message.Recoverable = recoverable;
            message.UseJournalQueue = useJournaling;
            message.AcknowledgeType = acknowledgeTypes;
            // Optional queues are attached only when a non-empty path is configured.
            if (administrationQueue != null && administrationQueue.Length > 0)
            {
                message.AdministrationQueue = new MessageQueue(administrationQueue);
            }
            if (responseQueue != null && responseQueue.Length > 0)
            {
                message.ResponseQueue = new MessageQueue(responseQueue);
            }
            // The queue is disposed right after the single send.
            using (MessageQueue messageQueue = new MessageQueue(formatName))
            {
                messageQueue.Send(message);
            }
            // One-way atoms get no output at all once the message is sent.
            if (!atom.OneWay)
            {
                // Output always runs header, then either detail or the exception, then footer; the
                // finally block makes sure the footer is written even when building the detail
                // fails.
                generator.WriteHeader(true);
                try
                {
                    // The result is a DataSet with one unnamed table, one GUID column and one row
                    // holding this message's identifier.
                    DataSet messageData = new DataSet();
                    DataTable table = messageData.Tables.Add();
                    table.Columns.Add("GUID");
                    DataRow row = table.NewRow();
                    row["GUID"] = guid;
                    table.Rows.Add(row);
                    generator.WriteDetail(messageData);
                }
                catch (Exception ex)
                {
                    generator.WriteException(ex);
                }
                finally
                {
                    generator.WriteFooter(true);
                }
            }
        }
    }
}
