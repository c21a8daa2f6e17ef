// Stand-in for Unity's Addressables package, which cannot run on this machine: a catalog of
// labelled assets that the host fills, and operations that complete when the host runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    /// <summary>
    /// Where an addressable asset is found.
    /// </summary>
    public interface IResourceLocation
    {
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// Work that completes on the next frame, never inside the call that starts it; Completed
    /// handlers run in the order attached, and one attached when done runs on the next frame.
    /// </summary>
    internal sealed class Operation
    {
        private static List<Action> nextFrame = new();
        private readonly List<Action> handlers = new();
        private object result;
        private bool done;
        private bool released;

        internal Operation(Func<object> work)
        {
            nextFrame.Add(() =>
            {
                result = work();
                done = true;
                foreach (Action handler in handlers)
                    handler();
            });
        }

        internal object Result => released ? throw new InvalidOperationException("The handle was released.") : result;

        internal void Release()
        {
            released = true;
        }

        internal void AddCompleted(Action handler)
        {
            if (done)
                nextFrame.Add(handler);
            else
                handlers.Add(handler);
        }

        internal static void RunFrame()
        {
            List<Action> actions = nextFrame;
            nextFrame = new();
            foreach (Action action in actions)
                action();
        }
    }

    /// <summary>
    /// Handle to an operation.
    /// </summary>
    public readonly struct AsyncOperationHandle
    {
        internal readonly Operation Operation;

        internal AsyncOperationHandle(Operation operation)
        {
            Operation = operation;
        }

        public event Action<AsyncOperationHandle> Completed
        {
            add
            {
                AsyncOperationHandle handle = this;
                Operation.AddCompleted(() => value(handle));
            }
            remove => throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Handle to an operation with a result.
    /// </summary>
    public readonly struct AsyncOperationHandle<T>
    {
        internal readonly Operation Operation;

        internal AsyncOperationHandle(Operation operation)
        {
            Operation = operation;
        }

        public T Result => (T)Operation.Result;

        public event Action<AsyncOperationHandle<T>> Completed
        {
            add
            {
                AsyncOperationHandle<T> handle = this;
                Operation.AddCompleted(() => value(handle));
            }
            remove => throw new NotSupportedException();
        }

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<T> handle)
        {
            return new AsyncOperationHandle(handle.Operation);
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    /// <summary>
    /// Finds and loads catalog assets by their labels.
    /// </summary>
    public static class Addressables
    {
        public enum MergeMode
        {
            Intersection
        }

        internal static readonly List<(Object Asset, string[] Labels)> Catalog = new();

        /// <summary>
        /// The locations of catalog assets of that type that carry every label in keys.
        /// </summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(IEnumerable keys,
            MergeMode mode, Type type)
        {
            return Start<IList<IResourceLocation>>(() =>
                Find(keys).Where(type.IsInstanceOfType).Select(_ => (IResourceLocation)new Location()).ToList());
        }

        public static AsyncOperationHandle<IList<T>> LoadAssetsAsync<T>(IEnumerable keys, Action<T> callback,
            MergeMode mode)
        {
            // The scripts pass no per-asset callback.
            return Start<IList<T>>(() => Find(keys).OfType<T>().ToList());
        }

        public static void Release(AsyncOperationHandle handle)
        {
            handle.Operation.Release();
        }

        private static IEnumerable<Object> Find(IEnumerable keys)
        {
            return Catalog
                .Where(entry => entry.Asset != null && keys.Cast<string>().All(entry.Labels.Contains))
                .Select(entry => entry.Asset);
        }

        private static AsyncOperationHandle<T> Start<T>(Func<T> work)
        {
            return new AsyncOperationHandle<T>(new Operation(() => work()));
        }

        private sealed class Location : IResourceLocation
        {
        }
    }
}
