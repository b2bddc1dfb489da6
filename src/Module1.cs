/*
 * Bridges native code and managed .NET objects. Native structures keep a 64-bit GCHandle value in
 * their first eight bytes, and matched Alloc, Set, Get and Free helpers create that handle, point
 * it at a managed Assembly, Type, MethodInfo, Stream or similar object, read it back and release
 * it. The Release and Destroy pairs run a disposer first and then free the native block when bit 0
 * of the flag is set. Conversion helpers move strings, dates, decimals and type codes between the
 * two sides. Startup and shutdown helpers read the native and per-process initialization state,
 * count domains with Interlocked operations and run exit callbacks, and the domain that brings the
 * count to zero also runs OnLastDomainExit.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using CrtImplementationDetails;

internal partial class Module1
{
   [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNativeShutdownPending()
	{
		// A dllmain reason of uint.MaxValue counts as pending at once, and so does any vcclrit
		// reason other than uint.MaxValue.
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		// The method reaches this line only when the vcclrit reason is uint.MaxValue. A dllmain
		// reason of 0 or 1 then returns false, and any other value, such as 2, returns true.
		return __native_dllmain_reason != 1U && __native_dllmain_reason != 0U;
	}

    internal static unsafe int ReleaseCookie(void* cookie)
	{
		return 0;
	}

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsProcessExit()
	{
		// Either side can force the exit path on its own. For example, HasPerProcessInit true with
		// perProcessInitialized false returns true whatever the native state is, and the native
		// branch needs all three of its conditions, including a startup state still at
		// __uninitialized.
		return (HasPerProcessInit() && !perProcessInitialized) || (HasNativeInit() && !nativeInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
	}

    internal static void ClearExitRequested()
	{
		// OnAppDomainExit does nothing while domainInitialized is 0, so once this runs a later
		// exit event skips the callbacks and the domain-count decrement.
		domainInitialized = 0;
	}

    internal static void ClearExitFlag()
	{
		// Setting exitFlag back to 0 re-arms the Interlocked.Exchange guard in OnAppDomainExit, so
		// the next exit event can run the callbacks again.
		exitFlag = 0;
	}

    internal static void ClearCompletionFlag()
	{
		completionFlag = false;
	}

    internal static void ResetFirstProgress()
	{
		// Each of these four resets puts one progress field back to NOT_STARTED and touches no
		// other state.
		firstProgress = Progress.State.NOT_STARTED;
	}

    internal static void ResetInitProgress()
	{
		initProgress = Progress.State.NOT_STARTED;
	}

    internal static void ResetQueueProgress()
	{
		queueProgress = Progress.State.NOT_STARTED;
	}

    internal static void ResetFinalProgress()
	{
		finalProgress = Progress.State.NOT_STARTED;
	}

    internal static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

    internal static unsafe int RunExitCallbacks(void* cookie)
	{
		// The managed exit callback runs before any flag is cleared, so it still sees the module
		// as initialized.
		_exit_callback();
		perProcessInitialized = false;
		// _cexit runs only when this module owns native startup. The startup state then returns to
		// __uninitialized and ownership is dropped, so a repeated call does not run native
		// teardown twice.
		if (ownsNativeStartup)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			ownsNativeStartup = false;
		}
		nativeInitialized = false;
		return 0;
	}

    [System.Runtime.ConstrainedExecution.PrePrepareMethod]

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]

    internal static void OnAppDomainExit(object source, EventArgs arguments)
	{
		// The Exchange swaps exitFlag to 1 and returns the old value, so the callback and the
		// decrement run at most once per arming, even if several threads raise the event together.
		// The domainInitialized check keeps a domain that never finished setup out of this path.
		if (domainInitialized != 0 && Interlocked.Exchange(ref exitFlag, 1) == 0)
		{
			// The decrement is done before the callback so that the last-domain decision comes
			// from one atomic step. For example, a count of 2 becomes 1 and is not the last
			// domain, while 1 becomes 0 and is.
			bool bLastDomain = Interlocked.Decrement(ref domainCount) == 0;
			_app_exit_callback();
			if (bLastDomain)
			{
				OnLastDomainExit();
			}
		}
	}

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void HandleFailedCleanup(LanguageSupport* i, Exception innerException)
	{
		try
		{
			// This undoes the domainCount increment made by InvokeWithGuard for a load that
			// failed. It uses the same last-domain test as OnAppDomainExit but has no exitFlag
			// guard.
			bool bLastDomain = Interlocked.Decrement(ref domainCount) == 0;
			RunAppExitCallback();
			if (bLastDomain)
			{
				OnLastDomainExit();
			}
		}
		catch (Exception ex)
		{
			// A failure during cleanup is thrown together with the original load exception, so the
			// first error is not lost.
			ThrowNestedModuleLoadException(innerException, ex);
		}
	}

    [System.Diagnostics.DebuggerStepThrough]

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]

    internal static unsafe void InvokeWithGuard(LanguageSupport* i)
	{
		bool bCounted = false;
		// The empty try with a finally makes the increment and bCounted = true happen together
		// even if a thread abort arrives. The catch block undoes the count only when bCounted
		// is true.
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The handle's target is set to the failure text before any work begins, so the catch
			// block can read it back as the message for the load exception.
			SetHandleTarget((GcHandleRef*)i, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref domainCount);
				bCounted = true;
			}
			// Language support is initialized only after the domain has been counted, so any
			// exception thrown here has a matching increment for HandleFailedCleanup to undo.
			InitializeLanguageSupport(i);
		}
		catch (Exception innerException)
		{
			if (bCounted)
			{
				HandleFailedCleanup(i, innerException);
			}
			// This is reached on every failure path, with or without cleanup. The message is
			// whatever text the handle holds at that moment.
			ThrowModuleLoadException(GetHandleTarget((GcHandleRef*)i), innerException);
		}
	}

    internal static unsafe void FreeHandleAt(LanguageSupport* i)
	{
		// The first eight bytes of the structure hold the handle value. After Free the slot is set
		// to 0, and converting a zero IntPtr back to a GCHandle throws, so the handle must be
		// freed only once.
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe GcHandleRef* SetHandleTarget(GcHandleRef* i, string t)
	{
		// Assigning Target changes what the existing handle refers to without allocating a new
		// one. The same pointer is returned so that calls can be chained.
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe string GetHandleTarget(GcHandleRef* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		// The cast needs the target to be a string or null. A target of any other type throws
		// InvalidCastException.
		return (string)gchandle.Target;
	}

    internal static void ThrowOutOfMemory()
	{
		throw new OutOfMemoryException();
	}

    internal static unsafe void ThrowNativeError(sbyte* pszErrorMsg)
	{
		// The exception message is the native ANSI text, read up to its first zero byte.
		throw new Exception(ReadAnsiString(pszErrorMsg));
	}

    internal static unsafe void CopyAssemblyPath(System.Reflection.Assembly pCallingAssembly, CTString* clstrPath)
	{
		// The assembly's Location is copied through WriteAnsiString into the native string object.
		WriteAnsiString(clstrPath, pCallingAssembly.Location);
	}

    /// <summary>
    /// The 64-bit value returned by AllocateDecimal is stored in the first eight bytes of pVal, and
    /// the method returns a fixed type code that does not depend on the input.
    /// </summary>
    internal static unsafe ushort WriteDecimal(void* pVal, decimal stDecimal, IVMExterne* piVM)
	{
		*(long*)pVal = AllocateDecimal(stDecimal, piVM);
		return 13;
	}

    internal static unsafe void WriteDateTime(CDateTime* pclWLDateTime, ref System.DateTime pNetDateTime)
	{
		// Resetting first keeps any field not set below from keeping an old value. The copy stops
		// at milliseconds, so 12:00:00.1234567 arrives as 12:00:00.123 and the finer ticks are
		// dropped.
		ResetDateTime((CDateTimeBase*)pclWLDateTime);
		SetYear((CDateTimeBase*)pclWLDateTime, pNetDateTime.Year);
		SetMonth((CDateTimeBase*)pclWLDateTime, pNetDateTime.Month);
		SetDay((CDateTimeBase*)pclWLDateTime, pNetDateTime.Day);
		SetHour((CDateTimeBase*)pclWLDateTime, pNetDateTime.Hour);
		SetMinute((CDateTimeBase*)pclWLDateTime, pNetDateTime.Minute);
		SetSecond((CDateTimeBase*)pclWLDateTime, pNetDateTime.Second);
		SetMillisecond((CDateTimeBase*)pclWLDateTime, pNetDateTime.Millisecond);
	}

    internal static unsafe object ReadDateTime(CDateTime* pclWLDateTime)
	{
		// The DateTime constructor checks every field, so a native date with month 0 or day 31 in
		// a 30-day month throws ArgumentOutOfRangeException. The result is boxed, with Kind
		// Unspecified.
		return new System.DateTime(GetYear((CDateTimeBase*)pclWLDateTime), GetMonth((CDateTimeBase*)pclWLDateTime), GetDay((CDateTimeBase*)pclWLDateTime), GetHour((CDateTimeBase*)pclWLDateTime), GetMinute((CDateTimeBase*)pclWLDateTime), GetSecond((CDateTimeBase*)pclWLDateTime), GetMillisecond((CDateTimeBase*)pclWLDateTime));
	}

    internal static unsafe void WriteAnsiString(CTString* clOut, string clIn)
	{
		// StringToHGlobalAnsi makes an unmanaged copy in the system ANSI code page, and characters
		// that code page cannot hold are replaced. The buffer is freed right after the assignment,
		// so AssignAnsiString must copy the bytes and not keep the pointer.
		sbyte* pszAnsi = (sbyte*)Marshal.StringToHGlobalAnsi(clIn);
		AssignAnsiString(clOut, pszAnsi);
		Marshal.FreeHGlobal(new IntPtr(pszAnsi));
	}

    internal static unsafe string ReadAnsiString(sbyte* pszIn)
	{
		// PtrToStringAnsi reads up to the first zero byte and returns null for a null pointer.
		return Marshal.PtrToStringAnsi(new IntPtr(pszIn));
	}

    internal static ushort GetNativeTypeCode(object pNetObject)
	{
		// The object's runtime type decides the code, and a null argument throws
		// NullReferenceException at GetType.
		return GetNativeTypeCode(pNetObject.GetType());
	}

    internal static Type ToSystemType(ushort eType)
	{
		// Several codes share one CLR type: 16, 18, 19, 21, 22 and 23 all give string, and 24 to
		// 26 give DateTime. Any code not listed, such as 13 or 20, falls through to object. For
		// example, eType 8 returns typeof(int).
		switch (eType)
		{
			case 1:
				return typeof(bool);
			case 2:
				return typeof(byte);
			case 3:
				return typeof(ushort);
			case 4:
				return typeof(uint);
			case 5:
				return typeof(ulong);
			case 6:
				return typeof(sbyte);
			case 7:
				return typeof(short);
			case 8:
				return typeof(int);
			case 9:
				return typeof(long);
			case 10:
				return typeof(double);
			case 11:
				return typeof(float);
			case 12:
				return typeof(double);
			case 14:
				return typeof(ulong);
			case 15:
				return typeof(IntPtr);
			case 17:
				return typeof(char);
			case 16:
			case 18:
			case 19:
			case 21:
			case 22:
			case 23:
				return typeof(string);
			case 24:
			case 25:
			case 26:
				return typeof(System.DateTime);
			case 27:
				return typeof(TimeSpan);
			default:
				return typeof(object);
		}
	}

    internal static unsafe CAny* AllocateAny(object pObject, IVMExterne* piVM, CXError* pclError, int* pbSpecial)
	{
		CAny* pclAny;
		// This follows the pattern of C++ operator new. The block is freed only if the constructor
		// throws, and a null from new leaves pclAny null.
		CAny* pBlock = (CAny*)@new(32UL);
		bool bConstructed = false;
		try
		{
			if (pBlock != null)
			{
				pclAny = ConstructAny(pBlock);
			}
			else
			{
				pclAny = null;
			}
			bConstructed = true;
		}
		finally
		{
			if (!bConstructed)
			{
				// The block is deleted only when ConstructAny threw before bConstructed was set.
				// After a successful construction the CAny owns the memory and the caller receives
				// it.
				delete(pBlock);
			}
		}
		// The value is filled in even when pclAny is null, so the overload has to accept a null CAny.
		AllocateAny(pObject, pclAny, piVM, pclError, pbSpecial);
		return pclAny;
	}

    internal static System.Array AsArray(object pNetObject)
	{
		// The as-cast returns null both for a null input and for any object that is not an array,
		// and it never throws.
		return pNetObject as System.Array;
	}

    internal static unsafe object GetObjectFromHandle(ObjectHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return gchandle.Target;
	}

    internal static unsafe void FlushDotNetStream(CDotNetStream* i)
	{
	}

    internal static unsafe int GetUnknownStreamSize(CDotNetStream* i)
	{
		return int.MinValue;
	}

    internal static System.IO.SeekOrigin ToSeekOrigin(int eMethod)
	{
		// Codes 0, 1 and 2 map to Begin, Current and End. Any other value falls back to Begin, so
		// 7 seeks from the start.
		if (eMethod == 0)
		{
			return System.IO.SeekOrigin.Begin;
		}
		if (eMethod == 1)
		{
			return System.IO.SeekOrigin.Current;
		}
		if (eMethod == 2)
		{
			return System.IO.SeekOrigin.End;
		}
		return System.IO.SeekOrigin.Begin;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe StreamHandle* AllocStreamHandle(StreamHandle* i)
	{
		// GCHandle.Alloc(null) makes a Normal handle with no target yet. Its pointer-sized value
		// is widened to a long and stored in the first eight bytes, and SetStreamTarget fills the
		// target in later.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeStreamHandle(StreamHandle* i)
	{
		// The handle is released and the slot set to 0. A second free would read that zero, which
		// cannot be converted back to a GCHandle.
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe StreamHandle* SetStreamTarget(StreamHandle* i, System.IO.Stream t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.IO.Stream GetStreamTarget(StreamHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		// A null target comes back as null. A target that is not a Stream throws
		// InvalidCastException.
		return (System.IO.Stream)gchandle.Target;
	}

    internal static unsafe void ReleaseAssembly(CDotNetAssembly* i)
	{
		// A null pointer is ignored. Otherwise flag 1 makes DestroyAssembly free the block as well
		// as dispose it.
		if (i != null)
		{
			DestroyAssembly(i, 1U);
		}
	}

    internal static unsafe void* DestroyAssembly(CDotNetAssembly* i, uint t)
	{
		// Disposal runs while the block is still valid. Bit 0 of t decides whether the memory is
		// then deleted, and the pointer is returned either way, so after a delete it must not be
		// used.
		DisposeAssembly(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe AssemblyHandle* AllocAssemblyHandle(AssemblyHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeAssemblyHandle(AssemblyHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe AssemblyHandle* SetAssemblyTarget(AssemblyHandle* i, System.Reflection.Assembly t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.Assembly GetAssemblyTarget(AssemblyHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.Assembly)gchandle.Target;
	}

    /// <summary>
    /// This reads the handle exactly as GetAssemblyTarget does.
    /// </summary>
    internal static unsafe System.Reflection.Assembly GetAssemblyFromHandle(AssemblyHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.Assembly)gchandle.Target;
	}

    internal static unsafe ModuleArrayHandle* AllocModuleArrayHandle(ModuleArrayHandle* i, System.Reflection.Module[] t)
	{
		// Unlike the Alloc helpers that start with a null target, this one pins nothing but roots
		// the module array at once, so no Set call is needed before Get.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeModuleArrayHandle(ModuleArrayHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ModuleArrayHandle* SetModuleArrayTarget(ModuleArrayHandle* i, System.Reflection.Module[] t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.Module[] GetModuleArray(ModuleArrayHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.Module[])gchandle.Target;
	}

    internal static unsafe System.Reflection.Module[] GetModuleArrayFromHandle(ModuleArrayHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.Module[])gchandle.Target;
	}

    internal static unsafe void ReleaseConstructor(CDotNetConstructor* i)
	{
		// Same null-tolerant release as ReleaseAssembly: a non-null constructor is disposed and
		// its block freed.
		if (i != null)
		{
			DestroyConstructor(i, 1U);
		}
	}

    internal static unsafe void* DestroyConstructor(CDotNetConstructor* i, uint t)
	{
		DisposeConstructor(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ConstructorHandle* AllocConstructorHandle(ConstructorHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeConstructorHandle(ConstructorHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ConstructorHandle* SetConstructorTarget(ConstructorHandle* i, System.Reflection.ConstructorInfo t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.ConstructorInfo GetConstructorTarget(ConstructorHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.ConstructorInfo)gchandle.Target;
	}

    internal static unsafe int GetExecutionFlagsStatic(CDotNetExecution* i)
	{
		return 2;
	}

    internal static unsafe int GetExecutionFlagsInstance(CDotNetExecution* i)
	{
		return 1;
	}

    internal static unsafe int GetExecutionFlagsVirtual(CDotNetExecution* i)
	{
		return 20;
	}

    internal static unsafe int CompareInstances(CDotNetExecution* i, IDotNetInstance* piObj1, IDotNetInstance* piObj2)
	{
		// The execution pointer i is not used, and the result comes straight from CompareObjects
		// on the two instances.
		return CompareObjects(piObj1, piObj2);
	}

    internal static unsafe void ReleaseField(CDotNetField* i)
	{
		if (i != null)
		{
			DestroyField(i, 1U);
		}
	}

    internal static unsafe void* DestroyField(CDotNetField* i, uint t)
	{
		// Disposal comes before delete here too, and bit 0 of t selects whether the memory is
		// freed.
		DisposeField(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe FieldHandle* AllocFieldHandle(FieldHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeFieldHandle(FieldHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe FieldHandle* SetFieldTarget(FieldHandle* i, System.Reflection.FieldInfo t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.FieldInfo GetFieldTarget(FieldHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.FieldInfo)gchandle.Target;
	}

    internal static unsafe void* DestroyAssemblyInfo(CDotNetFinder.CAssemblyInfo* i, uint t)
	{
		// Disposal comes before delete, as in the other Destroy helpers, and bit 0 of t selects
		// whether the block is freed.
		DisposeAssemblyInfo(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    internal static unsafe int AddSearchDirectory(CDotNetFinder* i, sbyte* pszDir)
	{
		// The native path is converted to a managed string before AddDirectory is called. The
		// method returns 1 whatever AddDirectory does.
		string szPathDir = ReadAnsiString(pszDir);
		AddDirectory(i, szPathDir, false, true);
		return 1;
	}

    internal static unsafe void* DestroyInstance(CDotNetInstance* i, uint t)
	{
		DisposeInstance(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ObjectHandle* AllocObjectHandle(ObjectHandle* i)
	{
		// The object handle starts with no target, and SetObjectTarget attaches the instance
		// later. GetObjectFromHandle returns the raw target without a cast.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeObjectHandle(ObjectHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ObjectHandle* SetObjectTarget(ObjectHandle* i, object t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe int LoadAssemblyFromPath(CDotNetLoader* i, sbyte* pszFullPath)
	{
		return 0;
	}

    internal static unsafe IDotNetAssembly* LoadAssemblyByName(CDotNetLoader* i, sbyte* pszFileName)
	{
		return null;
	}

    internal static unsafe TypeHandle* AllocTypeHandle(TypeHandle* i, System.Type t)
	{
		// The type is rooted when the handle is created, unlike the parameterless AllocTypeHandle
		// overload, which starts with a null target.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(t);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeTypeHandle(TypeHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    internal static unsafe System.Type GetTypeTarget(TypeHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Type)gchandle.Target;
	}

    internal static unsafe void ReleaseMethod(CDotNetMethod* i)
	{
		if (i != null)
		{
			// A null method pointer is ignored. Otherwise it is disposed and freed through
			// DestroyMethod with flag 1.
			DestroyMethod(i, 1U);
		}
	}

    internal static unsafe void* DestroyMethod(CDotNetMethod* i, uint t)
	{
		DisposeMethod(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe MethodHandle* AllocMethodHandle(MethodHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeMethodHandle(MethodHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe MethodHandle* SetMethodTarget(MethodHandle* i, System.Reflection.MethodInfo t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.MethodInfo GetMethodTarget(MethodHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.MethodInfo)gchandle.Target;
	}

    /// <summary>
    /// This reads the handle exactly as GetMethodTarget does, with the same cast rule.
    /// </summary>
    internal static unsafe System.Reflection.MethodInfo GetMethodInfoFromHandle(MethodHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.MethodInfo)gchandle.Target;
	}

    internal static unsafe void ReleaseModule(CDotNetModule* i)
	{
		if (i != null)
		{
			DestroyModule(i, 1U);
		}
	}

    internal static unsafe void* DestroyModule(CDotNetModule* i, uint t)
	{
		// Disposal comes before delete, and bit 0 of t selects whether the block is freed.
		DisposeModule(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ModuleHandle* AllocModuleHandle(ModuleHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeModuleHandle(ModuleHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ModuleHandle* SetModuleTarget(ModuleHandle* i, System.Reflection.Module t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.Module GetModuleTarget(ModuleHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.Module)gchandle.Target;
	}

    internal static unsafe void ReleaseParameter(CDotNetParameter* i)
	{
		if (i != null)
		{
			DestroyParameter(i, 1U);
		}
	}

    internal static unsafe void* DestroyParameter(CDotNetParameter* i, uint t)
	{
		// The same dispose-then-optionally-delete order applies to parameters.
		DisposeParameter(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ParameterHandle* AllocParameterHandle(ParameterHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreeParameterHandle(ParameterHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe ParameterHandle* SetParameterTarget(ParameterHandle* i, System.Reflection.ParameterInfo t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.ParameterInfo GetParameterTarget(ParameterHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.ParameterInfo)gchandle.Target;
	}

    internal static unsafe void ReleaseProperty(CDotNetProperty* i)
	{
		if (i != null)
		{
			DestroyProperty(i, 1U);
		}
	}

    internal static unsafe void* DestroyProperty(CDotNetProperty* i, uint t)
	{
		// The same dispose-then-optionally-delete order applies to properties.
		DisposeProperty(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe PropertyHandle* AllocPropertyHandle(PropertyHandle* i)
	{
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe void FreePropertyHandle(PropertyHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Free();
		*(long*)i = 0L;
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe PropertyHandle* SetPropertyTarget(PropertyHandle* i, System.Reflection.PropertyInfo t)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		gchandle.Target = t;
		return i;
	}

    internal static unsafe System.Reflection.PropertyInfo GetPropertyTarget(PropertyHandle* i)
	{
		IntPtr intPtr = new IntPtr(*(long*)i);
		GCHandle gchandle = (GCHandle)intPtr;
		return (System.Reflection.PropertyInfo)gchandle.Target;
	}

    internal static unsafe void ReleaseType(CDotNetType* i)
	{
		if (i != null)
		{
			DestroyType(i, 1U);
		}
	}

    internal static unsafe void* DestroyType(CDotNetType* i, uint t)
	{
		DisposeType(i);
		if ((t & 1U) != 0U)
		{
			delete(i);
		}
		return i;
	}

    internal static unsafe System.Type LoadTypeByName(sbyte* pszTypeName, CXError* pclError)
	{
		try
		{
			// With throwOnError set to true, every lookup failure becomes an exception, which is
			// written to pclError, and null is returned. A name that is not assembly-qualified is
			// searched only in the calling assembly and the core library.
			return System.Type.GetType(new string(pszTypeName), true);
		}
		catch (Exception err)
		{
			SetErrorFromException(pclError, err, 0L);
			return null;
		}
	}

    internal static unsafe int GetMethodCount(CDotNetType* i)
	{
		// GetMethods is called again on every request, and its array length is the count that
		// GetMethodAt indexes against.
		return GetMethods(i).Length;
	}

    internal static unsafe IDotNetMethod* GetMethodAt(CDotNetType* i, int nIndex)
	{
		System.Reflection.MethodInfo[] tabMethods = GetMethods(i);
		CDotNetMethod* pclMethod;
		CDotNetMethod* pBlock = (CDotNetMethod*)@new(56UL);
		bool bConstructed = false;
		try
		{
			if (pBlock != null)
			{
				// An out-of-range nIndex throws IndexOutOfRangeException inside the try, before
				// bConstructed is set, so the 56-byte block is deleted before the exception leaves
				// the method.
				pclMethod = ConstructMethod(pBlock, tabMethods[nIndex]);
			}
			else
			{
				pclMethod = null;
			}
			bConstructed = true;
		}
		finally
		{
			if (!bConstructed)
			{
				delete(pBlock);
			}
		}
		return (IDotNetMethod*)pclMethod;
	}

    internal static unsafe int InvokeMethodByNumber(CDotNetType* i, int nNumeroMethode, CSLevel* pclPile, int nNbParamPile, int bValeurRetour, STOperationDotNet* pstOperation)
	{
		// The null instance makes this a type-level call, and every other argument passes through
		// unchanged.
		return InvokeMethod(i, null, nNumeroMethode, pclPile, nNbParamPile, bValeurRetour, pstOperation);
	}

    internal static unsafe System.Reflection.MethodInfo FindMethod(CDotNetType* i, object gcrObj, STMethodeDotNet* pstMethode, STOperationDotNet* pstOperation)
	{
		// Exact matching is tried first. FindCompatibleMethod runs only when it returns null, so
		// an exact overload always wins over a compatible one.
		System.Reflection.MethodInfo methodInfo = FindExactMethod(i, gcrObj, pstMethode, pstOperation);
		if (methodInfo != null)
		{
			return methodInfo;
		}
		return FindCompatibleMethod(i, gcrObj, pstMethode, pstOperation);
	}

    internal static unsafe int ReadMemberValue(CDotNetType* i, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
	{
		// Member reads, member writes and element access below all pass a null instance, which
		// makes them type-level operations on i.
		return ReadMember(i, null, nNumeroMembre, pclPile, nDimension, pnTabDimension, pstOperation);
	}

    internal static unsafe int WriteMemberValue(CDotNetType* i, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
	{
		return WriteMember(i, null, nNumeroMembre, pclPile, nDimension, pnTabDimension, pstOperation);
	}

    internal static unsafe int ReadArrayElement(CDotNetType* i, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
	{
		return ReadElement(i, null, nNumeroMembre, pclPile, nDimension, pnTabDimension, pstOperation);
	}

    internal static unsafe int WriteArrayElement(CDotNetType* i, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
	{
		return WriteElement(i, null, nNumeroMembre, pclPile, nDimension, pnTabDimension, pstOperation);
	}

    internal static unsafe object PopValueAs(CSLevel* pclPile, Type pgcTypeVoulu, STOperationDotNet* pstOperation)
	{
		// One particular level type takes the object path, which reads the first eight bytes of
		// the level as a 64-bit value for PopObjectValue. Every other level type goes through
		// PopSimpleValue with the requested type.
		if (GetLevelType(pclPile) != 65024)
		{
			return PopSimpleValue(pclPile, pgcTypeVoulu, pstOperation);
		}
		return PopObjectValue(*(long*)pclPile, pgcTypeVoulu, pstOperation);
	}

    [System.Diagnostics.DebuggerStepThrough]

    internal static unsafe TypeHandle* AllocTypeHandle(TypeHandle* i)
	{
		// This overload creates the type handle with no target, unlike the overload that roots a
		// Type at once.
		IntPtr intPtr = (IntPtr)GCHandle.Alloc(null);
		*(long*)i = (long)intPtr.ToPointer();
		return i;
	}
}
