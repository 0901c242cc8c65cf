/*
 * Runs a list of nodes in order on the caller's thread. Each node is started, and Run then waits
 * on the sync monitor until the node's Finished or Errored event arrives through Node_NodeChanged,
 * or until Cancel wakes it. The fields currentNode, currentIndex and nodeResult are shared by Run,
 * the node's event thread and Cancel, and are touched only while holding sync. Other node events
 * are forwarded with progress scaled to the whole list, and the workflow raises its own Started
 * event first and then Errored or Finished, unless cancelled.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Workflow
{
    /// <summary>
    /// Runs its nodes one at a time in list order. Node progress is rolled up over the whole
    /// list; the first node that errors stops the workflow, and Finished follows the last node.
    /// A cancelled workflow stops without Finished.
    /// </summary>
    public class Workflow
    {
        private readonly LinkedList<WorkflowNode> nodes;
        private readonly object sync = new object();
        /// <summary>
        /// The running node, or null between nodes; Cancel forwards to it, and Node_NodeChanged
        /// accepts events only from it.
        /// </summary>
        private WorkflowNode currentNode;
        private int currentIndex;
        /// <summary>
        /// The first Finished or Errored event of the current node; it is null while the node is
        /// still running and is reset before each node starts.
        /// </summary>
        private WorkFlowEventArgs nodeResult;

        public string Title { get; set; }

        public WorkflowContext Context { get; private set; }

        public bool IsCancelled { get; private set; }

        public event WorkFlowChangedHandler WorkflowChanged;

        public Workflow(LinkedList<WorkflowNode> _nodes, WorkflowContext _context)
        {
            nodes = _nodes;
            Context = _context;
        }

        /// <summary>
        /// Runs the nodes on the calling thread and returns once the workflow has finished,
        /// errored or been cancelled.
        /// </summary>
        public void Run()
        {
            OnWorkflowChanged(WorkflowEventType.Started, null, 0f, null);

            WorkflowMessage lastMessage = null;
            int index = 0;
            foreach(WorkflowNode node in nodes)
            {
                lock(sync)
                {
                    if(IsCancelled)
                    {
                        return;
                    }
                    currentNode = node;
                    currentIndex = index;
                    nodeResult = null;
                }

                // Attached before Start, because a node may report its result synchronously from
                // inside Start.
                node.NodeChanged += Node_NodeChanged;
                try
                {
                    node.Start(Context);
                }
                catch(Exception ex)
                {
                    Logger.LogException(ex);
                    lock(sync)
                    {
                        // A result the node already reported before throwing is kept in preference
                        // to the exception.
                        nodeResult = nodeResult ?? new WorkFlowEventArgs(WorkflowEventType.Errored, new WorkflowMessage() { Exception = ex }, 0f, node);
                        Monitor.PulseAll(sync);
                    }
                }

                WorkFlowEventArgs result;
                lock(sync)
                {
                    // Looping guards against wakeups that set neither condition, since PulseAll
                    // also fires from Cancel.
                    while(nodeResult == null && !IsCancelled)
                    {
                        Monitor.Wait(sync);
                    }
                    // Detaching under the lock, together with clearing currentNode, makes
                    // Node_NodeChanged drop any late event from this node.
                    node.NodeChanged -= Node_NodeChanged;
                    currentNode = null;
                    result = nodeResult;
                    // Even a node that has already finished or errored ends the run silently here,
                    // without Errored or Finished being raised.
                    if(IsCancelled)
                    {
                        return;
                    }
                }

                if(result.EventType == WorkflowEventType.Errored)
                {
                    // Progress is the point where the failure happened; for example, the second of
                    // four nodes erroring at 0.5 gives (1 + 0.5) / 4 = 0.375.
                    OnWorkflowChanged(WorkflowEventType.Errored, result.Message, RollUp(index, result.Progress), node);
                    return;
                }

                lastMessage = result.Message;
                ++index;
            }

            // Carries the last node's message; an empty node list gives null here and Finished
            // right after Started.
            OnWorkflowChanged(WorkflowEventType.Finished, lastMessage, 1f, null);
        }

        /// <summary>
        /// Cancels the running node and stops before the next one.
        /// </summary>
        public void Cancel()
        {
            WorkflowNode node;
            lock(sync)
            {
                IsCancelled = true;
                node = currentNode;
                Monitor.PulseAll(sync);
            }

            // The node is cancelled outside the lock, so its own events, which need sync in
            // Node_NodeChanged, are not blocked while it cancels.
            if(node != null)
            {
                node.Cancel();
            }
        }

        private void Node_NodeChanged(object sender, WorkFlowEventArgs e)
        {
            int index;
            lock(sync)
            {
                // Drops events from an earlier node, everything after Cancel, and anything after
                // the first result.
                if(sender != currentNode || IsCancelled || nodeResult != null)
                {
                    return;
                }
                if(e.EventType == WorkflowEventType.Finished || e.EventType == WorkflowEventType.Errored)
                {
                    nodeResult = e;
                    Monitor.PulseAll(sync);
                    return;
                }
                index = currentIndex;
            }

            // Raised outside the lock so that a slow listener does not hold up Run or Cancel.
            OnWorkflowChanged(e.EventType, e.Message, RollUp(index, e.Progress), e.Node);
        }

        private float RollUp(int index, float nodeProgress)
        {
            // For example, with four nodes, index 2 and node progress 0.5, the result is 2.5 / 4 =
            // 0.625.
            return (index + nodeProgress) / nodes.Count;
        }

        private void OnWorkflowChanged(WorkflowEventType eventType, WorkflowMessage message, float progress, WorkflowNode node)
        {
            WorkFlowChangedHandler handler = WorkflowChanged;
            if(handler != null)
            {
                handler(this, new WorkFlowEventArgs(eventType, message, progress, node));
            }
        }
    }
}
