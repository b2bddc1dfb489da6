// Stand-in for the WL virtual machine (a whole engine that runs compiled WL code, not rebuilt
// here). It keeps the VM's state: whether a library is loaded, the calls in progress, the last
// error, the instance ids and the component procedures its host part registers as .NET delegates.
// It runs no WL code.
// It also holds the VM's own structures that Module1's .NET bridge reads and writes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// A VM: its first 8 bytes hold a GCHandle value whose target is the VM's state.
/// </summary>
public struct CVMNet
{
    internal long m_hEtat;
}

/// <summary>
/// The VM's calls, and for the host part (a program or test that plays the VM's host) the creation
/// of a VM and the registration of a component's procedures.
/// </summary>
public static unsafe class vmnet
{
    internal class CEtatVM
    {
        internal bool m_bCharge;
        internal long m_nDerniereInstance;
        internal int m_nAppelsEnCours;
        internal IntPtr m_pszErreur;
        internal Dictionary<(int, int), Func<object[], object>> m_tabProcedure = new Dictionary<(int, int), Func<object[], object>>();
    }

    public static CVMNet* VMCree()
    {
        CVMNet* pclVM = (CVMNet*)Module1.@new(8UL);
        pclVM->m_hEtat = GCHandle.ToIntPtr(GCHandle.Alloc(new CEtatVM())).ToInt64();
        return pclVM;
    }

    /// <summary>
    /// Registers a .NET delegate as the procedure (nModule, nFonction) of a component; it gets the
    /// call's parameters and returns the result (null: no result).
    /// </summary>
    public static void VMEnregistreProcedure(CVMNet* pclVM, int nModule, int nFonction, Func<object[], object> fProcedure)
    {
        Etat(pclVM).m_tabProcedure[(nModule, nFonction)] = fProcedure;
    }

    internal static CEtatVM Etat(CVMNet* pclVM)
    {
        return (CEtatVM)GCHandle.FromIntPtr(new IntPtr(pclVM->m_hEtat)).Target;
    }

    /// <summary>
    /// Records the error and returns 0, the VM's failure result.
    /// </summary>
    internal static int nErreur(CVMNet* pclVM, string sErreur)
    {
        CEtatVM pclEtat = Etat(pclVM);
        Marshal.FreeHGlobal(pclEtat.m_pszErreur);
        pclEtat.m_pszErreur = Marshal.StringToHGlobalAnsi(sErreur);
        return 0;
    }

    /// <summary>
    /// Fails with an error when no library is loaded.
    /// </summary>
    internal static int bVerifieCharge(CVMNet* pclVM)
    {
        return Etat(pclVM).m_bCharge ? 1 : nErreur(pclVM, "No WL library is loaded.");
    }

    /// <summary>
    /// Frees the VM's state; the block stays, with a zero slot.
    /// </summary>
    internal static void VMObjetFree(CVMNet* pclVM)
    {
        CEtatVM pclEtat = Etat(pclVM);
        Marshal.FreeHGlobal(pclEtat.m_pszErreur);
        GCHandle.FromIntPtr(new IntPtr(pclVM->m_hEtat)).Free();
        pclVM->m_hEtat = 0;
    }

    internal static CVMNet* VMHotReloadChildVM(CVMNet* pclVM)
    {
        CVMNet* pclEnfant = VMCree();
        Etat(pclEnfant).m_tabProcedure = new Dictionary<(int, int), Func<object[], object>>(Etat(pclVM).m_tabProcedure);
        return pclEnfant;
    }

    /// <summary>
    /// Loads a library (and a project when pszWDP is not null); gives the program level, 0 on
    /// failure.
    /// </summary>
    internal static int VMChargeCode(CVMNet* pclVM, sbyte* pszVM, sbyte* pszWDL, int nFlags, int nLanguage, sbyte* pszWDP)
    {
        string sWDL = Module1.ReadAnsiString(pszWDL), sWDP = Module1.ReadAnsiString(pszWDP);
        if (!File.Exists(sWDL) || (sWDP != null && !File.Exists(sWDP)))
        {
            return nErreur(pclVM, "File not found: " + (File.Exists(sWDL) ? sWDP : sWDL));
        }
        Etat(pclVM).m_bCharge = true;
        return pszWDP == null ? 1 : 2;
    }

    internal static long VMAlloueInstance(CVMNet* pclVM, int nContext, sbyte* pszClasse)
    {
        return bVerifieCharge(pclVM) == 0 ? 0 : ++Etat(pclVM).m_nDerniereInstance;
    }

    internal static int VMGetMembreStatique(CVMNet* pclVM, int nContext, sbyte* pszClasse, sbyte* pszMembre) { return bVerifieCharge(pclVM); }

    internal static int VMSetMembreStatique(CVMNet* pclVM, int nContext, sbyte* pszClasse, sbyte* pszMembre) { return bVerifieCharge(pclVM); }

    internal static int VMGetVariableCollection(CVMNet* pclVM, int nContext, sbyte* pszClasse, sbyte* pszMembre) { return bVerifieCharge(pclVM); }

    internal static int VMSetVariableCollection(CVMNet* pclVM, int nContext, sbyte* pszClasse, sbyte* pszMembre) { return bVerifieCharge(pclVM); }

    /// <summary>
    /// Calls the component procedure (nModule, nFonction) with the parameters' values; its result
    /// goes into pclResultat. Gives 0 on failure.
    /// </summary>
    internal static int VMAppelComposante(CVMNet* pclVM, int nModule, int nFonction, CAny** ppclParam, int nNbParam, CAny* pclResultat)
    {
        Func<object[], object> fProcedure;
        if (!Etat(pclVM).m_tabProcedure.TryGetValue((nModule, nFonction), out fProcedure))
        {
            return nErreur(pclVM, "No procedure " + nModule + ", " + nFonction + " in the component.");
        }
        object[] tabParam = new object[nNbParam];
        for (int n = 0; n < nNbParam; n++)
        {
            tabParam[n] = variable.Valeur(ppclParam[n]);
        }
        try
        {
            object pResultat = fProcedure(tabParam);
            if (pResultat != null)
            {
                Module1.AllocateAny(pResultat, pclResultat, null, null, null);
            }
            return 1;
        }
        catch (Exception e)
        {
            return nErreur(pclVM, e.Message);
        }
    }
}

/// <summary>
/// A level of the VM's stack: the value (a CAny* for simple levels, a GCHandle value for object
/// levels of type 65024), then its type.
/// </summary>
internal struct CSLevel
{
    internal long m_pValeur;
    internal ushort m_eType;
}

internal struct CXError
{
    internal long m_nCode;
    internal IntPtr m_pszMessage;
}

/// <summary>
/// The record of one operation of the VM on .NET: its error.
/// </summary>
internal struct STOperationDotNet
{
    internal CXError m_clErreur;
}

/// <summary>
/// A method the VM looks for: its name and the WL type codes of its parameters.
/// </summary>
internal unsafe struct STMethodeDotNet
{
    internal sbyte* m_pszNom;
    internal int m_nNbParam;
    internal ushort* m_peTypeParam;
}

internal struct IVMExterne { }

internal unsafe struct CTString
{
    internal sbyte* m_pszTexte;
}

internal struct CDateTimeBase
{
    internal int m_nAnnee, m_nMois, m_nJour, m_nHeure, m_nMinute, m_nSeconde, m_nMilliseconde;
}

internal struct CDateTime
{
    internal CDateTimeBase m_clBase;
}

internal partial class Module1
{
    internal static unsafe CVMNet* gpclAccesVM = vmnet.VMCree();

    /// <summary>
    /// The VM's last error text.
    /// </summary>
    internal static unsafe sbyte* GetLastVMError(CVMNet* pclVM) { return (sbyte*)vmnet.Etat(pclVM).m_pszErreur; }

    /// <summary>
    /// Ends the VM: the library is unloaded.
    /// </summary>
    internal static unsafe void TerminateVM(CVMNet* pclVM) { vmnet.Etat(pclVM).m_bCharge = false; }

    /// <summary>
    /// Opens a method's call: the VM counts the calls in progress.
    /// </summary>
    internal static unsafe void BeginCall(CVMNet* pclVM) { vmnet.Etat(pclVM).m_nAppelsEnCours++; }

    /// <summary>
    /// Closes the call that BeginCall opened.
    /// </summary>
    internal static unsafe void EndCall(CVMNet* pclVM) { vmnet.Etat(pclVM).m_nAppelsEnCours--; }

    /// <summary>
    /// Runs a method of a class: nonzero when a library is loaded, else 0 with an error.
    /// </summary>
    internal static unsafe int CallVMMethod(CVMNet* pclVM, ulong nContext, ulong nIdObjet, uint nIdCode, int nOptions) { return vmnet.bVerifieCharge(pclVM); }

    internal static unsafe ushort GetLevelType(CSLevel* pclNiveau) { return pclNiveau->m_eType; }

    /// <summary>
    /// The simple level's value converted to the wanted type.
    /// </summary>
    internal static unsafe object PopSimpleValue(CSLevel* pclNiveau, Type pTypeVoulu, STOperationDotNet* pstOperation)
    {
        CAny* pclAny = (CAny*)pclNiveau->m_pValeur;
        object pValeur;
        if (variable.Convertit(variable.Valeur(pclAny), pclAny->m_eType, GetNativeTypeCode(pTypeVoulu), out pValeur) != 0)
        {
            throw new InvalidCastException();
        }
        return pValeur;
    }

    internal static unsafe object PopObjectValue(long hObjet, Type pTypeVoulu, STOperationDotNet* pstOperation)
    {
        return GCHandle.FromIntPtr(new IntPtr(hObjet)).Target;
    }

    /// <summary>
    /// Writes a value into the level: an object level for type 65024, else a simple level.
    /// </summary>
    internal static unsafe void PushValue(CSLevel* pclNiveau, object pValeur)
    {
        pclNiveau->m_eType = GetNativeTypeCode(pValeur);
        pclNiveau->m_pValeur = pclNiveau->m_eType == 65024 ? GCHandle.ToIntPtr(GCHandle.Alloc(pValeur)).ToInt64() : (long)AllocateAny(pValeur, null, null, null);
    }

    internal static unsafe void SetErrorFromException(CXError* pclError, Exception e, long nCode)
    {
        Marshal.FreeHGlobal(pclError->m_pszMessage);
        pclError->m_pszMessage = Marshal.StringToHGlobalAnsi(e.Message);
        pclError->m_nCode = nCode;
    }

    internal static unsafe long AllocateDecimal(decimal stDecimal, IVMExterne* piVM)
    {
        decimal* pDecimal = (decimal*)@new(16UL);
        *pDecimal = stDecimal;
        return (long)pDecimal;
    }

    internal static unsafe void AssignAnsiString(CTString* clOut, sbyte* pszIn)
    {
        clOut->m_pszTexte = (sbyte*)Marshal.StringToHGlobalAnsi(ReadAnsiString(pszIn));
    }

    internal static unsafe void ResetDateTime(CDateTimeBase* p) { *p = default(CDateTimeBase); }
    internal static unsafe void SetYear(CDateTimeBase* p, int n) { p->m_nAnnee = n; }
    internal static unsafe void SetMonth(CDateTimeBase* p, int n) { p->m_nMois = n; }
    internal static unsafe void SetDay(CDateTimeBase* p, int n) { p->m_nJour = n; }
    internal static unsafe void SetHour(CDateTimeBase* p, int n) { p->m_nHeure = n; }
    internal static unsafe void SetMinute(CDateTimeBase* p, int n) { p->m_nMinute = n; }
    internal static unsafe void SetSecond(CDateTimeBase* p, int n) { p->m_nSeconde = n; }
    internal static unsafe void SetMillisecond(CDateTimeBase* p, int n) { p->m_nMilliseconde = n; }
    internal static unsafe int GetYear(CDateTimeBase* p) { return p->m_nAnnee; }
    internal static unsafe int GetMonth(CDateTimeBase* p) { return p->m_nMois; }
    internal static unsafe int GetDay(CDateTimeBase* p) { return p->m_nJour; }
    internal static unsafe int GetHour(CDateTimeBase* p) { return p->m_nHeure; }
    internal static unsafe int GetMinute(CDateTimeBase* p) { return p->m_nMinute; }
    internal static unsafe int GetSecond(CDateTimeBase* p) { return p->m_nSeconde; }
    internal static unsafe int GetMillisecond(CDateTimeBase* p) { return p->m_nMilliseconde; }
}
