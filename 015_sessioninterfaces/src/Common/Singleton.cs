/*
 * Gives one lazily built instance per type T, created by reflection through T's non-public
 * parameterless constructor the first time Instance is read.
 */
using System;
using System.Reflection;

namespace sessioninterfaces.Common
{
    public class Singleton<T> where T : class
    {

        public static T Instance
        {
            get
            {
                return SingleTonNest<T>.SingleTon;
            }
        }

        private sealed class SingleTonNest<T2>
            where T2 : class
        {

            /// <summary>
            /// GetConstructor returns null for a type without a non-public parameterless
            /// constructor, so Invoke fails and the error surfaces as TypeInitializationException.
            /// </summary>
            static readonly T2 singleton = (T2)typeof(T2).GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic, null,
            Type.EmptyTypes, null).Invoke(null);
            public static T2 SingleTon
            {
                get
                {
                    return singleton;
                }
            }
        }
    }

}
