internal partial class Module1
{
    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe TypeHandle* SetHandleType(TypeHandle* pHndObjet, System.Type pType)
    {
        // The slot holds a GCHandle value written by AllocHandle. A freed slot reads 0, and
        // GCHandle.FromIntPtr on zero throws InvalidOperationException.
        System.Runtime.InteropServices.GCHandle hGCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)pHndObjet));
        // This swaps the target in place, so the slot value stays the same and this handle stops
        // keeping the previous Type alive.
        hGCHandle.Target = pType;
        return pHndObjet;
    }

    internal static unsafe System.Type GetHandleType(TypeHandle* pHndObjet)
    {
        System.Runtime.InteropServices.GCHandle hGCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)pHndObjet));
        return (System.Type)hGCHandle.Target;
    }

    internal static unsafe MethodHandleSlot* AllocHandle(MethodHandleSlot* pHndObjet, System.Reflection.MethodInfo[] pMethodInfo)
    {
        // A new Normal handle keeps the array alive until FreeHandle. Calling this again on the
        // same slot overwrites the slot and leaves the first handle allocated.
        System.Runtime.InteropServices.GCHandle hGCHandle = System.Runtime.InteropServices.GCHandle.Alloc(pMethodInfo);
        *(long*)pHndObjet = System.Runtime.InteropServices.GCHandle.ToIntPtr(hGCHandle).ToInt64();
        return pHndObjet;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeHandle(MethodHandleSlot* pHndObjet)
    {
        System.Runtime.InteropServices.GCHandle hGCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)pHndObjet));
        // Free comes before zeroing. A zero slot makes a second FreeHandle throw rather than free
        // a handle value that may have been reused.
        hGCHandle.Free();
        *(long*)pHndObjet = 0;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe MethodHandleSlot* SetHandleMethods(MethodHandleSlot* pHndObjet, System.Reflection.MethodInfo[] pMethodInfo)
    {
        System.Runtime.InteropServices.GCHandle hGCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)pHndObjet));
        hGCHandle.Target = pMethodInfo;
        return pHndObjet;
    }

    internal static unsafe System.Reflection.MethodInfo[] GetHandleMethods(MethodHandleSlot* pHndObjet)
    {
        System.Runtime.InteropServices.GCHandle hGCHandle = System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(*(long*)pHndObjet));
        return (System.Reflection.MethodInfo[])hGCHandle.Target;
    }
}
