/*
 * Resolves an adapter by generic type, or by a System.Type returned as T.
 */
using UnityWeld.Binding;

namespace UnityWeld.Ioc
{
    public interface IWeldContainerIoC
    {
        T Resolve<T>() where T : class, IAdapter;

        T Resolve<T>(System.Type type) where T : class, IAdapter;
    }
}
