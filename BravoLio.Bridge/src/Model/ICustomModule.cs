using System;
using BravoLio.Bridge.Interfaces;
using Common.Workflow;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// A plug-in module that adds its own workflows and dialog views, found by its id.
    /// </summary>
    public interface ICustomModule
    {
        Guid Id { get; }
        Workflow CreateCustomWorkflow(WorkflowFactoryMessage factoryMessage);
        ICustomDialogFactory CreateCustomDialogFactory(DialogMessageInfo messageInfo);
    }
}
