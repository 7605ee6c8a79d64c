/*
 * Holds the settings of a queue-sending executor as a configuration element and turns them into an
 * MSMQExecutor. Each of the eight settings is required and kept in the base element's keyed
 * property bag, so the getters only cast what the configuration system stored. The assembler named
 * in the attribute receives the element as ExecutorData, casts it back to this type and passes it
 * to the MSMQExecutor constructor. That constructor copies every value and rejects a null or empty
 * format name. Clone gives a separate element with the same name and values.
 */
using System;
using System.Configuration;
using System.Messaging;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using ObjectBuilder = Microsoft.Practices.ObjectBuilder2;

using MS.Services.Configuration;
using MS.Services.Executors;

namespace MS.Services.Configuration.Executors
{
    [AssemblerAttribute(typeof(MSMQExecutorAssembler))]
    public class MSMQExecutorData : ExecutorData, ICloneable
    {
        const string formatNameProperty = "formatName";
        const string administrationQueueProperty = "administrationQueue";
        const string responseQueueProperty = "responseQueue";
        const string priorityProperty = "priority";
        const string timeoutProperty = "timeout";
        const string recoverableProperty = "recoverable";
        const string useJournalingProperty = "useJournaling";
        const string acknowledgeTypesProperty = "acknowledgeTypes";

        public MSMQExecutorData()
        {
        }

        public MSMQExecutorData(string name)
            : base(name, typeof(MSMQExecutor))
        {
        }

        /// <summary>
        /// Passed to MessageQueue when the executor sends, so it must identify the destination
        /// queue in a form MessageQueue accepts.
        /// </summary>
        [ConfigurationProperty(formatNameProperty, IsRequired = true)]
        public String FormatName
        {
            get { return (string)base[formatNameProperty]; }
            set { base[formatNameProperty] = value; }
        }

        /// <summary>
        /// When null or empty, the message gets no administration queue; otherwise the executor
        /// opens a MessageQueue on this value for each send.
        /// </summary>
        [ConfigurationProperty(administrationQueueProperty, IsRequired = true)]
        public String AdministrationQueue
        {
            get { return (string)base[administrationQueueProperty]; }
            set { base[administrationQueueProperty] = value; }
        }

        /// <summary>
        /// Follows the same rule as the administration queue: null or empty means the message
        /// carries no response queue.
        /// </summary>
        [ConfigurationProperty(responseQueueProperty, IsRequired = true)]
        public String ResponseQueue
        {
            get { return (string)base[responseQueueProperty]; }
            set { base[responseQueueProperty] = value; }
        }

        [ConfigurationProperty(priorityProperty, IsRequired = true)]
        public MessagePriority Priority
        {
            get { return (MessagePriority)base[priorityProperty]; }
            set { base[priorityProperty] = value; }
        }

        /// <summary>
        /// The executor reads this as seconds for the message's TimeToBeReceived, so 30 gives 30
        /// seconds, and 0 or less keeps the message default.
        /// </summary>
        [ConfigurationProperty(timeoutProperty, IsRequired = true)]
        public int Timeout
        {
            get { return (int)base[timeoutProperty]; }
            set { base[timeoutProperty] = value; }
        }

        [ConfigurationProperty(recoverableProperty, IsRequired = true)]
        public bool Recoverable
        {
            get { return (bool)base[recoverableProperty]; }
            set { base[recoverableProperty] = value; }
        }

        [ConfigurationProperty(useJournalingProperty, IsRequired = true)]
        public bool UseJournaling
        {
            get { return (bool)base[useJournalingProperty]; }
            set { base[useJournalingProperty] = value; }
        }

        /// <summary>
        /// A flags value that is copied unchanged onto Message.AcknowledgeType.
        /// </summary>
        [ConfigurationProperty(acknowledgeTypesProperty, IsRequired = true)]
        public AcknowledgeTypes AcknowledgeTypes
        {
            get { return (AcknowledgeTypes)base[acknowledgeTypesProperty]; }
            set { base[acknowledgeTypesProperty] = value; }
        }

        /// <summary>
        /// The name goes through the constructor, which also sets the executor type, and then each
        /// of the eight settings is copied. Setting values on the copy writes to its own property
        /// bag and leaves this element unchanged.
        /// </summary>
        public object Clone()
        {
            return new MSMQExecutorData(Name)
            {
                FormatName = FormatName,
                AcknowledgeTypes = AcknowledgeTypes,
                Priority = Priority,
                Recoverable = Recoverable,
                Timeout = Timeout,
                UseJournaling = UseJournaling,
                ResponseQueue = ResponseQueue,
                AdministrationQueue = AdministrationQueue
            };
        }
    }


    public class MSMQExecutorAssembler : IAssembler<IExecutor, ExecutorData>
    {
        public IExecutor Assemble(ObjectBuilder.IBuilderContext context, ExecutorData objectConfiguration,
                                  IConfigurationSource configurationSource,
                                  ConfigurationReflectionCache reflectionCache)
        {
            // A direct cast, so configuration of any other ExecutorData type throws
            // InvalidCastException here.
            MSMQExecutorData msmqExecutorData = (MSMQExecutorData)objectConfiguration;
            return new MSMQExecutor(msmqExecutorData);
        }
    }
}
