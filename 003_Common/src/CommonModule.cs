/*
 * Registers an event aggregator, a message dialog service and a file dialog helper as instances
 * with Workflow; the caller may supply the aggregator.
 */
using Microsoft.Practices.Prism.Events;

namespace Common
{
    public class CommonModule
    {
        //注入一些基本的服务
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            // When the argument is omitted or null, a new EventAggregator is created and
            // registered instead.
            Workflow.RegisterInstance<IEventAggregator>(eventAggregator ?? new EventAggregator());
            Workflow.RegisterInstance<IMessageDialogService>(new MessageBoxDialogService());
            Workflow.RegisterInstance<IFileDialogs>(new FileDialogHelper());
        }
    }
}
