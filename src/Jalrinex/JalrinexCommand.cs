/*
 * Carries one parsed script command: its name, the object that issued it and up to nine variable
 * arguments. Two callbacks let an owner take back the command and its arguments. release hands
 * each argument to onDeleteVariable and clears the slots, then reports the command itself through
 * onDelete; the finalizer runs the same path.
 */
using System;

namespace Jalrinex
{
    public class JalrinexCommand
    {
        public string command_name;
        public object caller;
        public JalrinexVariable arg1;
        public JalrinexVariable arg2;
        public JalrinexVariable arg3;
        public JalrinexVariable arg4;
        public JalrinexVariable arg5;
        public JalrinexVariable arg6;
        public JalrinexVariable arg7;
        public JalrinexVariable arg8;
        public JalrinexVariable arg9;
        public System.Action<JalrinexCommand> onDelete;
        public System.Action<JalrinexVariable> onDeleteVariable;

        public JalrinexCommand ()
        {
        }

        ~JalrinexCommand ()
        {
            release ();
        }

        public void release ()
        {
            // onDelete is detached before any callback runs, so a repeated or re-entrant release
            // cannot report the command twice.
            System.Action<JalrinexCommand> onDeleteBack = this.onDelete;
            this.onDelete = null;

            if (null != this.onDeleteVariable) {
                // Every slot is passed, null ones included, so the callback must accept null. The
                // slots are cleared only when this callback exists.
                this.onDeleteVariable (this.arg1);
                this.onDeleteVariable (this.arg2);
                this.onDeleteVariable (this.arg3);
                this.onDeleteVariable (this.arg4);
                this.onDeleteVariable (this.arg5);
                this.onDeleteVariable (this.arg6);
                this.onDeleteVariable (this.arg7);
                this.onDeleteVariable (this.arg8);
                this.onDeleteVariable (this.arg9);

                this.onDeleteVariable = null;
                this.arg1 = null;
                this.arg2 = null;
                this.arg3 = null;
                this.arg4 = null;
                this.arg5 = null;
                this.arg6 = null;
                this.arg7 = null;
                this.arg8 = null;
                this.arg9 = null;
            }
            if (null != onDeleteBack) {
                // Runs last, after the arguments have been handed back.
                onDeleteBack(this);
            }
        }
    }
}
