// Stand-in for the C++ runtime support of the mixed module (outside code that can't be had here):
// the module's start and exit state, the exit callbacks, the load exception and new/delete.
// A small working replacement written from Module1's calls.
using System;
using System.Runtime.InteropServices;
using CrtImplementationDetails;

namespace CrtImplementationDetails
{
    internal struct LanguageSupport { internal long m_hHandle; }

    internal struct GcHandleRef { internal long m_hHandle; }

    internal class Progress
    {
        internal enum State { NOT_STARTED, STARTED, COMPLETED }
    }

    internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

    /// <summary>
    /// Thrown when the module fails to start; NestedException is the one raised while cleaning up.
    /// </summary>
    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string sMessage, Exception pInner) : base(sMessage, pInner) { }

        public ModuleLoadException(Exception pInner, Exception pNested) : base(null, pInner)
        {
            NestedException = pNested;
        }

        public Exception NestedException { get; }
    }
}

internal partial class Module1
{
    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    internal static __enative_startup_state __native_startup_state;
    internal static bool nativeInitialized;
    internal static bool perProcessInitialized;
    internal static bool ownsNativeStartup;
    internal static bool completionFlag;
    internal static int domainInitialized;
    internal static int exitFlag;
    internal static int domainCount;
    internal static Progress.State firstProgress;
    internal static Progress.State initProgress;
    internal static Progress.State queueProgress;
    internal static Progress.State finalProgress;

    internal static bool HasNativeInit() { return true; }

    internal static bool HasPerProcessInit() { return true; }

    /// <summary>
    /// Native start once per process, then per-process start, then per-domain start.
    /// </summary>
    internal static unsafe void InitializeLanguageSupport(LanguageSupport* i)
    {
        firstProgress = Progress.State.STARTED;
        if (__native_startup_state == __enative_startup_state.__initializing)
        {
            // Another native start is under way: this one can't go on.
            throw new InvalidOperationException();
        }
        if (__native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initializing;
            nativeInitialized = true;
            __native_startup_state = __enative_startup_state.__initialized;
            ownsNativeStartup = true;
        }
        firstProgress = Progress.State.COMPLETED;

        initProgress = Progress.State.STARTED;
        perProcessInitialized = true;
        initProgress = Progress.State.COMPLETED;

        queueProgress = Progress.State.STARTED;
        ClearExitFlag();
        AppDomain.CurrentDomain.DomainUnload += OnAppDomainExit;
        AppDomain.CurrentDomain.ProcessExit += OnAppDomainExit;
        domainInitialized = 1;
        queueProgress = Progress.State.COMPLETED;

        finalProgress = Progress.State.COMPLETED;
        completionFlag = true;
    }

    internal static unsafe void OnLastDomainExit()
    {
        RunExitCallbacks(null);
    }

    /// <summary>
    /// The per-domain exit: undoes what the per-domain start recorded.
    /// </summary>
    internal static void _app_exit_callback()
    {
        AppDomain.CurrentDomain.DomainUnload -= OnAppDomainExit;
        AppDomain.CurrentDomain.ProcessExit -= OnAppDomainExit;
        ResetQueueProgress();
        ResetFinalProgress();
        ClearCompletionFlag();
    }

    /// <summary>
    /// The per-process exit.
    /// </summary>
    internal static void _exit_callback()
    {
        ResetInitProgress();
    }

    /// <summary>
    /// The C runtime's exit: a library still loaded in the VM is ended.
    /// </summary>
    internal static unsafe void _cexit()
    {
        if (vmnet.Etat(gpclAccesVM).m_bCharge)
        {
            TerminateVM(gpclAccesVM);
        }
        ResetFirstProgress();
    }

    internal static void ThrowModuleLoadException(string sMessage, Exception pInner)
    {
        throw new ModuleLoadException(sMessage, pInner);
    }

    internal static void ThrowNestedModuleLoadException(Exception pInner, Exception pNested)
    {
        throw new ModuleLoadException(pInner, pNested);
    }

    internal static unsafe void* @new(ulong nTaille)
    {
        return Marshal.AllocHGlobal(new IntPtr((long)nTaille)).ToPointer();
    }

    internal static unsafe void delete(void* p)
    {
        Marshal.FreeHGlobal(new IntPtr(p));
    }
}
