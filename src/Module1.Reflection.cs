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

internal partial class Module1
{
    /// <summary>
    /// Starts the module: a LanguageSupport with its handle slot goes through InvokeWithGuard, and
    /// the slot is freed afterwards.
    /// </summary>
    internal static unsafe void gInitModule()
    {
        CrtImplementationDetails.LanguageSupport stLanguageSupport;
        *(long*)&stLanguageSupport = System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null)).ToInt64();
        try
        {
            InvokeWithGuard(&stLanguageSupport);
        }
        finally
        {
            FreeHandleAt(&stLanguageSupport);
        }
    }

    internal static unsafe void DisposeAssembly(CDotNetAssembly* i)
    {
        FreeAssemblyHandle(&i->m_hAssembly);
        FreeModuleArrayHandle(&i->m_hModules);
    }

    internal static unsafe void DisposeAssemblyInfo(CDotNetFinder.CAssemblyInfo* i) { FreeAssemblyHandle(&i->m_hAssembly); }

    internal static unsafe void DisposeConstructor(CDotNetConstructor* i) { FreeConstructorHandle(&i->m_hConstructor); }

    internal static unsafe void DisposeField(CDotNetField* i) { FreeFieldHandle(&i->m_hField); }

    internal static unsafe void DisposeInstance(CDotNetInstance* i) { FreeObjectHandle(&i->m_hObject); }

    internal static unsafe void DisposeMethod(CDotNetMethod* i) { FreeMethodHandle(&i->m_hMethod); }

    internal static unsafe void DisposeModule(CDotNetModule* i) { FreeModuleHandle(&i->m_hModule); }

    internal static unsafe void DisposeParameter(CDotNetParameter* i) { FreeParameterHandle(&i->m_hParameter); }

    internal static unsafe void DisposeProperty(CDotNetProperty* i) { FreePropertyHandle(&i->m_hProperty); }

    internal static unsafe void DisposeType(CDotNetType* i)
    {
        FreeTypeHandle(&i->m_hType);
        FreeHandle(&i->m_hMethods);
    }

    internal static unsafe CDotNetMethod* ConstructMethod(CDotNetMethod* i, System.Reflection.MethodInfo pMethodInfo)
    {
        SetMethodTarget(AllocMethodHandle(&i->m_hMethod), pMethodInfo);
        return i;
    }

    internal static unsafe System.Reflection.MethodInfo[] GetMethods(CDotNetType* i)
    {
        return GetHandleMethods(&i->m_hMethods);
    }

    /// <summary>
    /// The inverse of ToSystemType, with 13 for decimal (WriteDecimal's code) and the object code
    /// 65024 for any other type.
    /// </summary>
    internal static ushort GetNativeTypeCode(System.Type pType)
    {
        switch (System.Type.GetTypeCode(pType))
        {
            case System.TypeCode.Boolean: return 1;
            case System.TypeCode.Byte: return 2;
            case System.TypeCode.UInt16: return 3;
            case System.TypeCode.UInt32: return 4;
            case System.TypeCode.UInt64: return 5;
            case System.TypeCode.SByte: return 6;
            case System.TypeCode.Int16: return 7;
            case System.TypeCode.Int32: return 8;
            case System.TypeCode.Int64: return 9;
            case System.TypeCode.Single: return 11;
            case System.TypeCode.Double: return 12;
            case System.TypeCode.Decimal: return 13;
            case System.TypeCode.Char: return 17;
            case System.TypeCode.String: return 19;
            case System.TypeCode.DateTime: return 26;
        }
        if (pType == typeof(System.IntPtr))
        {
            return 15;
        }
        return pType == typeof(System.TimeSpan) ? (ushort)27 : (ushort)65024;
    }

    /// <summary>
    /// Fills the any (when given) with the object under its native type code; *pbSpecial (when
    /// given) says whether it is held as an object reference.
    /// </summary>
    internal static unsafe void AllocateAny(object pObject, CAny* pclAny, IVMExterne* piVM, CXError* pclError, int* pbSpecial)
    {
        ushort eType = GetNativeTypeCode(pObject);
        if (pbSpecial != null)
        {
            *pbSpecial = (eType == 65024) ? 1 : 0;
        }
        if (pclAny != null)
        {
            variable.Affecte(pclAny, pObject, eType);
        }
    }

    /// <summary>
    /// 0 when both instances hold equal objects.
    /// </summary>
    internal static unsafe int CompareObjects(IDotNetInstance* piObj1, IDotNetInstance* piObj2)
    {
        object pObj1 = GetObjectFromHandle(&((CDotNetInstance*)piObj1)->m_hObject);
        return object.Equals(pObj1, GetObjectFromHandle(&((CDotNetInstance*)piObj2)->m_hObject)) ? 0 : 1;
    }

    /// <summary>
    /// Keeps the directory in the finder's list, at its end or its start, with its subdirectories
    /// when bRecursive.
    /// </summary>
    internal static unsafe void AddDirectory(CDotNetFinder* i, string szPathDir, bool bRecursive, bool bAtEnd)
    {
        System.Collections.Generic.List<string> tabDirectories = (System.Collections.Generic.List<string>)GetObjectFromHandle(&i->m_hDirectories);
        if (tabDirectories == null)
        {
            SetObjectTarget(&i->m_hDirectories, tabDirectories = new System.Collections.Generic.List<string>());
        }
        tabDirectories.Insert(bAtEnd ? tabDirectories.Count : 0, szPathDir);
        if (bRecursive)
        {
            foreach (string szSubDir in System.IO.Directory.GetDirectories(szPathDir))
            {
                AddDirectory(i, szSubDir, true, bAtEnd);
            }
        }
    }

    /// <summary>
    /// Calls method number nNumeroMethode of the type on gcrObj (null for a static method) with the
    /// arguments popped from the stack, and pushes the result when bValeurRetour. Gives 0 with the
    /// error in the operation record when the call throws.
    /// </summary>
    internal static unsafe int InvokeMethod(CDotNetType* i, object gcrObj, int nNumeroMethode, CSLevel* pclPile, int nNbParamPile, int bValeurRetour, STOperationDotNet* pstOperation)
    {
        System.Reflection.MethodInfo pMethodInfo = GetMethods(i)[nNumeroMethode];
        System.Reflection.ParameterInfo[] tabParameters = pMethodInfo.GetParameters();
        object[] tabArguments = new object[nNbParamPile];
        try
        {
            for (int nParam = 0; nParam < nNbParamPile; nParam++)
            {
                tabArguments[nParam] = PopValueAs(pclPile + nParam, tabParameters[nParam].ParameterType, pstOperation);
            }
            object pResult = pMethodInfo.Invoke(gcrObj, tabArguments);
            if (bValeurRetour != 0)
            {
                PushValue(pclPile, pResult);
            }
            return 1;
        }
        catch (System.Exception err)
        {
            // An exception thrown by the method itself arrives wrapped.
            SetErrorFromException(&pstOperation->m_clErreur, err.InnerException ?? err, 0L);
            return 0;
        }
    }

    /// <summary>
    /// Pushes the value of field or property number nNumeroMembre of the type on gcrObj (null for a
    /// static member). Gives 0 with the error in the operation record when the read fails.
    /// </summary>
    internal static unsafe int ReadMember(CDotNetType* i, object gcrObj, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        return AccessMember(i, nNumeroMembre, pstOperation, pMember => PushValue(pclPile, GetMemberValue(pMember, gcrObj)));
    }

    /// <summary>
    /// Sets that member to the value of the level, converted to the member's type.
    /// </summary>
    internal static unsafe int WriteMember(CDotNetType* i, object gcrObj, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        return AccessMember(i, nNumeroMembre, pstOperation, pMember =>
        {
            if (pMember is System.Reflection.FieldInfo pFieldInfo)
            {
                pFieldInfo.SetValue(gcrObj, PopValueAs(pclPile, pFieldInfo.FieldType, pstOperation));
            }
            else
            {
                System.Reflection.PropertyInfo pPropertyInfo = (System.Reflection.PropertyInfo)pMember;
                pPropertyInfo.SetValue(gcrObj, PopValueAs(pclPile, pPropertyInfo.PropertyType, pstOperation), null);
            }
        });
    }

    /// <summary>
    /// Pushes the element, at the nDimension indices of pnTabDimension, of the array that the member holds.
    /// </summary>
    internal static unsafe int ReadElement(CDotNetType* i, object gcrObj, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        return AccessMember(i, nNumeroMembre, pstOperation, pMember =>
            PushValue(pclPile, ((System.Array)GetMemberValue(pMember, gcrObj)).GetValue(GetIndices(nDimension, pnTabDimension))));
    }

    /// <summary>
    /// Sets that element to the value of the level, converted to the array's element type.
    /// </summary>
    internal static unsafe int WriteElement(CDotNetType* i, object gcrObj, int nNumeroMembre, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        return AccessMember(i, nNumeroMembre, pstOperation, pMember =>
        {
            System.Array tabElements = (System.Array)GetMemberValue(pMember, gcrObj);
            tabElements.SetValue(PopValueAs(pclPile, tabElements.GetType().GetElementType(), pstOperation), GetIndices(nDimension, pnTabDimension));
        });
    }

    /// <summary>
    /// Runs fAccess on member number nNumeroMembre of the type's GetMembers(), which must be a field
    /// or a property: 1 when it succeeds, else 0 with the error in the operation record.
    /// </summary>
    private static unsafe int AccessMember(CDotNetType* i, int nNumeroMembre, STOperationDotNet* pstOperation, System.Action<System.Reflection.MemberInfo> fAccess)
    {
        try
        {
            System.Reflection.MemberInfo pMember = GetHandleType(&i->m_hType).GetMembers()[nNumeroMembre];
            if (!(pMember is System.Reflection.FieldInfo) && !(pMember is System.Reflection.PropertyInfo))
            {
                throw new System.MissingMemberException(pMember.DeclaringType.FullName, pMember.Name);
            }
            fAccess(pMember);
            return 1;
        }
        catch (System.Exception err)
        {
            // A property's own exception arrives wrapped.
            SetErrorFromException(&pstOperation->m_clErreur, err.InnerException ?? err, 0L);
            return 0;
        }
    }

    private static object GetMemberValue(System.Reflection.MemberInfo pMember, object gcrObj)
    {
        if (pMember is System.Reflection.FieldInfo pFieldInfo)
        {
            return pFieldInfo.GetValue(gcrObj);
        }
        return ((System.Reflection.PropertyInfo)pMember).GetValue(gcrObj, null);
    }

    private static unsafe int[] GetIndices(int nDimension, int* pnTabDimension)
    {
        int[] tabIndices = new int[nDimension];
        for (int nIndice = 0; nIndice < nDimension; nIndice++)
        {
            tabIndices[nIndice] = pnTabDimension[nIndice];
        }
        return tabIndices;
    }

    /// <summary>
    /// The method of that name whose parameter types are exactly those of the WL codes given.
    /// </summary>
    internal static unsafe System.Reflection.MethodInfo FindExactMethod(CDotNetType* i, object gcrObj, STMethodeDotNet* pstMethode, STOperationDotNet* pstOperation)
    {
        return FindMatchingMethod(i, pstMethode, (pParamType, pArgType) => pParamType == pArgType);
    }

    /// <summary>
    /// The first method of that name and parameter count to which each argument converts.
    /// </summary>
    internal static unsafe System.Reflection.MethodInfo FindCompatibleMethod(CDotNetType* i, object gcrObj, STMethodeDotNet* pstMethode, STOperationDotNet* pstOperation)
    {
        return FindMatchingMethod(i, pstMethode, (pParamType, pArgType) => pParamType.IsAssignableFrom(pArgType)
            || (typeof(System.IConvertible).IsAssignableFrom(pParamType) && typeof(System.IConvertible).IsAssignableFrom(pArgType)));
    }

    private static unsafe System.Reflection.MethodInfo FindMatchingMethod(CDotNetType* i, STMethodeDotNet* pstMethode, System.Func<System.Type, System.Type, bool> fMatches)
    {
        string sName = ReadAnsiString(pstMethode->m_pszNom);
        foreach (System.Reflection.MethodInfo pMethodInfo in GetMethods(i))
        {
            System.Reflection.ParameterInfo[] tabParameters = pMethodInfo.GetParameters();
            bool bMatches = pMethodInfo.Name == sName && tabParameters.Length == pstMethode->m_nNbParam;
            for (int nParam = 0; bMatches && nParam < tabParameters.Length; nParam++)
            {
                bMatches = fMatches(tabParameters[nParam].ParameterType, ToSystemType(pstMethode->m_peTypeParam[nParam]));
            }
            if (bMatches)
            {
                return pMethodInfo;
            }
        }
        return null;
    }
}
