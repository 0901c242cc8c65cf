/*
 * Builds up the set of device buttons already handled during a workflow, so each button is
 * recorded only once. Cloning fills a new set, so later additions to the copy leave the source's
 * set unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Workflow.Messages
{
    public class ButtonProgressMessage : WorkflowMessage
    {
        public HashSet<CommonDeviceButton> ButtonsHandled { get; protected set; }

        public ButtonProgressMessage()
        {
            ButtonsHandled = new HashSet<CommonDeviceButton>();
        }

        /// <summary>
        /// Returns true only when the button was not yet in the set and has now been added. A
        /// repeat returns false and changes nothing.
        /// </summary>
        public bool AddButtonToProgressMessage(CommonDeviceButton button)
        {
            bool ret = false;
            if (!ButtonsHandled.Contains(button))
            {
                ret = true;
                ButtonsHandled.Add(button);
            }
            return ret;
        }

        protected override WorkflowMessage OnClone()
        {
            HashSet<CommonDeviceButton> clonedHash = new HashSet<CommonDeviceButton>();
            foreach (CommonDeviceButton button in this.ButtonsHandled)
            {
                clonedHash.Add(button);
            }
            return new ButtonProgressMessage()
            {
                ButtonsHandled = clonedHash
            };
        }
    }
}
