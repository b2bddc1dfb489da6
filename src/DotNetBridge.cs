// The handle slots and bridge structures that Module1 hands to the VM. Each slot is 8 bytes
// holding a GCHandle value as a long, as the Alloc*/Free*/Set*/Get* helpers read and write it.

internal struct TypeHandle { internal long m_hHandle; }
internal struct MethodHandle { internal long m_hHandle; }
internal struct MethodHandleSlot { internal long m_hHandle; }
internal struct AssemblyHandle { internal long m_hHandle; }
internal struct ModuleArrayHandle { internal long m_hHandle; }
internal struct ModuleHandle { internal long m_hHandle; }
internal struct StreamHandle { internal long m_hHandle; }
internal struct ObjectHandle { internal long m_hHandle; }
internal struct FieldHandle { internal long m_hHandle; }
internal struct ConstructorHandle { internal long m_hHandle; }
internal struct ParameterHandle { internal long m_hHandle; }
internal struct PropertyHandle { internal long m_hHandle; }

// The bridge classes: each holds the slots of the .NET objects it stands for.
internal struct CDotNetAssembly { internal AssemblyHandle m_hAssembly; internal ModuleArrayHandle m_hModules; }
internal struct CDotNetConstructor { internal ConstructorHandle m_hConstructor; }
internal struct CDotNetField { internal FieldHandle m_hField; }
internal struct CDotNetFinder
{
    // The slot's target is the list of search directories.
    internal ObjectHandle m_hDirectories;

    internal struct CAssemblyInfo { internal AssemblyHandle m_hAssembly; }
}
internal struct CDotNetInstance { internal ObjectHandle m_hObject; }
internal struct CDotNetLoader { }
internal struct CDotNetMethod { internal MethodHandle m_hMethod; }
internal struct CDotNetModule { internal ModuleHandle m_hModule; }
internal struct CDotNetParameter { internal ParameterHandle m_hParameter; }
internal struct CDotNetProperty { internal PropertyHandle m_hProperty; }
internal struct CDotNetStream { internal StreamHandle m_hStream; }
internal struct CDotNetType { internal TypeHandle m_hType; internal MethodHandleSlot m_hMethods; }
internal struct CDotNetExecution { }

// The interfaces the VM sees; a pointer to one points to the bridge class behind it.
internal struct IDotNetAssembly { }
internal struct IDotNetInstance { }
internal struct IDotNetMethod { }
