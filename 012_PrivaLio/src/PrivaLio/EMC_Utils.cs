/*
 * Shows a WinForms form modally under a window owner that comes from host types reached only
 * through reflection, and reads one host setting. ShowDialogFromConsole loads an assembly by
 * partial name, reads a property from scopeNode, and on the returned object invokes a method that
 * takes a DialogCallback and an object array. The delegate passed is callback, and the array
 * supplies its three arguments: the property value, the form and the assembly. Any exception
 * anywhere on this path turns into DialogResult.Cancel. GetCDOHost returns a stored setting as a
 * string, or an empty string when none is found.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace PrivaLio
{
    public class EMC_Utils
    {
        private delegate DialogResult DialogCallback(object thisobj, object arg1, object arg2);

        /// <summary>
        /// Returns string.Empty when the setting lookup yields null; otherwise it returns the
        /// result's ToString().
        /// </summary>
        private static string GetCDOHost()
        {
            string cdoHost = string.Empty;
            string hostKey = ResourceLookup.GetResourceString(631165819);
            object res = DB_Utils.GetRegistryDBSetting(string.Empty, hostKey, ResourceLookup.GetResourceString(631195026));
            if (res != null)
            {
                cdoHost = res.ToString();
            }
            return cdoHost;
        }

        public static DialogResult ShowDialogFromConsole(Form form, object scopeNode)
        {
            try
            {
                Assembly asm = Assembly.LoadWithPartialName(ResourceLookup.GetResourceString(631165714));
                string intPtrName = ResourceLookup.GetResourceString(631165756);

                // throwOnError is true and ignoreCase is true, so a missing type throws and is
                // caught below.
                Type formType = asm.GetType(intPtrName, true, true);

                // The property is searched on the base type and the first match is taken; an empty
                // result throws IndexOutOfRangeException, which is also caught.
                PropertyInfo propInt = (PropertyInfo)formType.BaseType.GetMember(ResourceLookup.GetResourceString(631168224))[0];
                object intptr = formType.InvokeMember(ResourceLookup.GetResourceString(631168224), BindingFlags.GetProperty, null, scopeNode, null);
                Type ownerType = propInt.PropertyType;
                MethodInfo _createHandleOwnerMethod = ownerType.GetMethod(ResourceLookup.GetResourceString(631168247), new Type[] { typeof(DialogCallback), typeof(object[]) });
                // The array order (intptr, form, asm) must match callback's parameters (a, b, c).
                DialogResult result = (DialogResult)_createHandleOwnerMethod.Invoke(intptr, new object[] { new DialogCallback(callback), new object[] { intptr, form, asm } });

                return result;
            }
            catch (Exception)
            {
            }
            // Reached only after an exception, so callers cannot tell a failure from a user
            // cancel.
            return DialogResult.Cancel;
        }

        /// <summary>
        /// c must be an Assembly, or the as-cast gives null and GetType throws; b is the form to
        /// show.
        /// </summary>
        private static DialogResult callback(object a, object b, object c)
        {
            string intPtrName = ResourceLookup.GetResourceString(631168250);

            Type intPtrType = (c as Assembly).GetType(intPtrName, true, true);
            string windowOwnerHelperType = ResourceLookup.GetResourceString(631168176);

            Type windowOwnerHelperTypeI = (c as Assembly).GetType(windowOwnerHelperType, true, true);
            MethodInfo _ishowDialogMethod = windowOwnerHelperTypeI.GetMethod(ResourceLookup.GetResourceString(631168109), new Type[] { typeof(System.Windows.Forms.Form) });
            // Reads a property on a; the value it returns is the instance the show method is
            // invoked on.
            object wrappedIntPtr = intPtrType.InvokeMember(ResourceLookup.GetResourceString(631168124), BindingFlags.GetProperty, null, a, null);
            return (DialogResult)_ishowDialogMethod.Invoke(wrappedIntPtr, new object[] { b });
        }
    }
}
