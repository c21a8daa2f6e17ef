// Host-side part of the Unity stand-in, not Unity's API: what the engine and its editor do for
// the scripts, for the example and the tests to call.
using System;
using System.Reflection;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityStandIn
{
    /// <summary>
    /// Fills serialized fields, sends editor messages, fills the Addressables catalog and runs
    /// frames.
    /// </summary>
    public static class EngineHost
    {
        private const BindingFlags Members =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Sets a serialized field as Unity's deserializer does; a dotted path reaches into a
        /// serialized class field, which is created when unset.
        /// </summary>
        public static void SetField(object target, string path, object value)
        {
            string[] names = path.Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                FieldInfo field = FindField(target.GetType(), names[i]);
                object inner = field.GetValue(target) ?? Activator.CreateInstance(field.FieldType, true);
                field.SetValue(target, inner);
                target = inner;
            }

            FindField(target.GetType(), names[^1]).SetValue(target, value);
        }

        /// <summary>
        /// Calls the named message method, declared on the object's class or a base class.
        /// </summary>
        public static void SendMessage(object target, string message)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, Members, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        public static void AddToCatalog(UnityEngine.Object asset, params string[] labels)
        {
            Addressables.Catalog.Add((asset, labels));
        }

        public static void RunFrame()
        {
            Operation.RunFrame();
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Members) ?? type.GetField($"<{name}>k__BackingField", Members);
                if (field != null)
                    return field;
            }

            throw new MissingFieldException(name);
        }
    }
}
