using System;
using System.Runtime.InteropServices;

namespace WL {
public partial class CClasseWDL
{
    private static int nInitWDL(string psVM, string psWDL, int nFlags, int nLanguage)
    {
        return nRunWDL(psVM, psWDL, nFlags, nLanguage, null);
    }

    /// <summary>
    /// Loads the library, and the project when psWDP is not null, in the VM.
    /// </summary>
    /// <returns>The VM's program level</returns>
    private static unsafe int nRunWDL(string psVM, string psWDL, int nFlags, int nLanguage, string psWDP)
    {
        // The strings go as ANSI buffers, freed right after the call (null stays null).
        IntPtr pszVM = Marshal.StringToHGlobalAnsi(psVM);
        IntPtr pszWDL = Marshal.StringToHGlobalAnsi(psWDL);
        IntPtr pszWDP = Marshal.StringToHGlobalAnsi(psWDP);
        int nNiveau = vmnet.VMChargeCode(Module1.gpclAccesVM, (sbyte*)pszVM, (sbyte*)pszWDL, nFlags, nLanguage, (sbyte*)pszWDP);
        Marshal.FreeHGlobal(pszVM);
        Marshal.FreeHGlobal(pszWDL);
        Marshal.FreeHGlobal(pszWDP);
        if (nNiveau == 0)
            xThrowVMError();
        return nNiveau;
    }

    /// <summary>
    /// Creates an instance a WDL class
    /// </summary>
    /// <param name="nContext">The code context</param>
    /// <param name="psClasse">The class' name</param>
    public unsafe void AlloueInstance(int nContext, string psClasse)
    {
        IntPtr pszClasse = Marshal.StringToHGlobalAnsi(psClasse);
        m_pClassInstance = vmnet.VMAlloueInstance(Module1.gpclAccesVM, nContext, (sbyte*)pszClasse);
        Marshal.FreeHGlobal(pszClasse);
        if (m_pClassInstance == 0)
            xThrowVMError();
    }

    public static unsafe void GetMembreStatique(int nContext, string sClasse, string sMembre)
    {
        AppelMembre(vmnet.VMGetMembreStatique, nContext, sClasse, sMembre);
    }

    public static unsafe void SetMembreStatique(int nContext, string sClasse, string sMembre)
    {
        AppelMembre(vmnet.VMSetMembreStatique, nContext, sClasse, sMembre);
    }

    public static unsafe void GetVariableCollection(int nContext, string sClasse, string sMembre)
    {
        AppelMembre(vmnet.VMGetVariableCollection, nContext, sClasse, sMembre);
    }

    public static unsafe void SetVariableCollection(int nContext, string sClasse, string sMembre)
    {
        AppelMembre(vmnet.VMSetVariableCollection, nContext, sClasse, sMembre);
    }

    private unsafe delegate int AppelVMMembre(CVMNet* pclVM, int nContext, sbyte* pszClasse, sbyte* pszMembre);

    /// <summary>
    /// Makes a VM call on a member of a class; a failed call throws the VM's error.
    /// </summary>
    private static unsafe void AppelMembre(AppelVMMembre fAppel, int nContext, string sClasse, string sMembre)
    {
        IntPtr pszClasse = Marshal.StringToHGlobalAnsi(sClasse);
        IntPtr pszMembre = Marshal.StringToHGlobalAnsi(sMembre);
        int bResultat = fAppel(Module1.gpclAccesVM, nContext, (sbyte*)pszClasse, (sbyte*)pszMembre);
        Marshal.FreeHGlobal(pszClasse);
        Marshal.FreeHGlobal(pszMembre);
        if (bResultat == 0)
            xThrowVMError();
    }
}
}
