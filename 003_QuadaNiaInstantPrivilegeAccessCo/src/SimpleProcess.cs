/*
 * Wraps a WMI management object for a Win32_Process instance, or for a class derived from it, and
 * reads the process name, executable path, process ID and parent process ID from its properties.
 * The constructor accepts the object only when its __CLASS, or any entry of its __DERIVATION list,
 * matches ManagementClassName ignoring case. Any other object makes it throw ArgumentException.
 */
using System;
using System.Globalization;
using System.Management;

namespace QuadaNia.Instant.Privilege.Access.Common
{
    public class SimpleProcess
    {
        private readonly ManagementBaseObject embeddedObj;
        private ManagementBaseObject curObj;
        private const string CreatedClassName = "Win32_Process";

        /// <summary>
        /// At construction curObj is still unset, so ManagementClassName gives Win32_Process. A
        /// Win32_Process object then matches on __CLASS, and a subclass matches through the
        /// ancestor names in __DERIVATION.
        /// </summary>
        private bool CheckIfProperClass(ManagementBaseObject theObj)
        {
            if (theObj != null &&
                string.Compare((string)theObj["__CLASS"],
                    ManagementClassName, true, CultureInfo.InvariantCulture) == 0)
                return true;
            var derivationList = (Array)theObj["__DERIVATION"];
            if (derivationList != null)
            {
                for (var i = 0; i < derivationList.Length; i++)
                {
                    var className = (string)derivationList.GetValue(i);
                    if (string.Compare(className, ManagementClassName, true, CultureInfo.InvariantCulture) == 0)
                        return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns the management class corresponding to the current instance.
        /// </summary>
        public string ManagementClassName
        {
            get
            {
                // Falls back to the constant when there is no object or class path, and also when
                // __CLASS is empty.
                var retval = CreatedClassName;
                if (curObj != null && curObj.ClassPath != null)
                {
                    retval = (string)curObj["__CLASS"];
                    if (string.IsNullOrEmpty(retval))
                        retval = CreatedClassName;
                }

                return retval;
            }
        }

        public SimpleProcess(ManagementBaseObject theObject)
        {
            if (CheckIfProperClass(theObject))
            {
                embeddedObj = theObject;
                curObj = embeddedObj;
            }
            else
            {
                throw new ArgumentException("Class name does not match.");
            }
        }


        /// <summary>
        /// Name of the process
        /// </summary>
        public string Name => (string)curObj["Name"];

        /// <summary>
        /// Path to the executable file
        /// </summary>
        public string ExecutablePath => (string)curObj["ExecutablePath"];

        /// <summary>
        /// Unique identifier of the process
        /// </summary>
        public UInt32 ProcessId
        {
            get
            {
                // A missing ProcessId reads as 0, not as an error.
                if (curObj["ProcessId"] != null)
                    return (UInt32)curObj["ProcessId"];
                return 0;
            }
        }

        /// <summary>
        /// Unique identifier of the parent process
        /// </summary>
        public UInt32 ParentProcessId
        {
            get
            {
                // A missing ParentProcessId reads as 0, the same way as ProcessId.
                if (curObj["ParentProcessId"] != null)
                    return (UInt32)curObj["ParentProcessId"];
                return 0;
            }
        }
    }
}
