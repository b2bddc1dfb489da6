using System.Runtime.InteropServices;

namespace WL {
/// <summary>
/// Provides access to a WDL
/// </summary>
public partial class CClasseWDL
{
    private long m_pClassInstance;
    private int m_nContext;

    public CClasseWDL()
    {
        //on utilise systèmatiquement le context 0
        //cette ligne est la pour supprimer un warning
        m_nContext = 0;
    }

    /// <summary>
    /// Throws a [ClassDevWin.CExceptionWD] exception (from Win versions) for the latest VM error.
    /// </summary>
    public static unsafe void xThrowVMError()
    {
        // This reads the VM's latest error, so call it straight after the failing VM call. A VM
        // call in between may replace that error.
        Module1.ThrowNativeError(Module1.GetLastVMError(Module1.gpclAccesVM));
    }

    /// <summary>
    /// Check is the VM has been initialised
    /// </summary>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public static bool bInitDone()
    {
        return false;
    }

    /// <summary>
    /// Initialises the VM (Virtual Machine)
    /// </summary>
    /// <param name="psVM">The path of the <em>.vm</em> virtual machine (empty 
    /// value = default machine)</param>
    /// <param name="psWDL">The path of the .wdl library</param>
    /// <param name="nFlags">Flags to read/write the executables, WDB or WDR</param>
    /// <param name="nLanguage">Indicates if the text of the processes must be
    /// loaded in program's language (0)
    /// or in user's preferred language (LSID language demarshalled - 1)</param>
    public static void InitVM(string psVM, string psWDL, int nFlags, int nLanguage)
    {
        // Passing null for psWDP selects the library-only path, and the program level returned by
        // nInitVM is dropped.
        nInitVM(psVM, psWDL, nFlags, nLanguage, null);
    }

    /// <summary>
    /// Initialises the VM (Virtual Machine)
    /// </summary>
    /// <param name="psVM">The path of the <em>.vm</em> virtual machine (empty 
    /// value = default machine)</param>
    /// <param name="psWDL">The path of the .wdl library</param>
    /// <param name="nFlags">Flags to read/write the executables, WDB or WDR</param>
    /// <param name="nLanguage">Indicates if the text of the processes must be
    /// loaded in program's language (0)
    /// or in user's preferred language (LSID language demarshalled - 1)</param>
    /// <param name="psWDP">The path of the .wdp project</param>
    /// <returns>The program level of the code file</returns>
    public static int nInitVM(string psVM, string psWDL, int nFlags, int nLanguage, string psWDP)
    {
        // Only null selects nInitWDL. Any other value, including an empty string, goes to nRunWDL.
        if (psWDP == null)
            return nInitWDL(psVM, psWDL, nFlags, nLanguage);
        else
            return nRunWDL(psVM, psWDL, nFlags, nLanguage, psWDP);
    }

    /// <summary>
    /// Terminates the VM (Virtual Machine)
    /// </summary>
    public static unsafe void TermVM()
    {
        Module1.TerminateVM(Module1.gpclAccesVM);
    }

    /// <summary>
    /// This function marks the beginning of the method's execution
    /// </summary>
    public static unsafe void PrepareAppel()
    {
        Module1.BeginCall(Module1.gpclAccesVM);
    }

    /// <summary>
    /// This function marks the end of the method's execution
    /// </summary>
    public static unsafe void TermineAppel()
    {
        Module1.EndCall(Module1.gpclAccesVM);
    }

    /// <summary>
    /// Creates an instance a WDL class
    /// </summary>
    /// <param name="psClasse">The class' name</param>
    public void AlloueInstance(string psClasse)
    {
        AlloueInstance(0, psClasse);
    }

    /// <summary>
    /// Get the instance object from a WDL Class Instance is <em>NULL</em> when the class is 
    /// <em>SINGLETON</em>
    /// </summary>
    /// <returns>Returns the instanced object</returns>
    public long nGetInstance()
    {
        return m_pClassInstance;
    }

    /// <summary>
    /// This function execute a member method of a WDL class
    /// </summary>
    /// <param name="nContext">The code context</param>
    /// <param name="qwIdObjet">The Internal Identifier Item object created for the class 
    /// instance</param>
    /// <param name="dwIdCode">The Internal Identifier Item object Code</param>
    /// <param name="nOptions">Not used, set to zero</param>
    public static unsafe void AppelMethodeStatique(int nContext, ulong qwIdObjet, uint dwIdCode, int nOptions)
    {
        // A zero result is treated as failure and turned into an exception; any nonzero result
        // counts as success. nContext is widened to ulong, so a negative context such as -1
        // arrives as 0xFFFFFFFFFFFFFFFF.
        if(Module1.CallVMMethod(Module1.gpclAccesVM, (ulong)nContext, qwIdObjet, dwIdCode, nOptions) == 0)
            xThrowVMError();
    }

    /// <summary>
    /// This function execute a member method of a WDL class
    /// </summary>
    /// <remarks>Context is assumed to 0</remarks>
    /// <param name="qwIdObjet">The Internal Identifier Item object created for the class 
    /// instance</param>
    /// <param name="dwIdCode">The Internal Identifier Item object Code</param>
    /// <param name="nOptions">Not used, set to zero</param>
    public static void AppelMethodeStatique(ulong qwIdObjet, uint dwIdCode, int nOptions)
    {
        AppelMethodeStatique(0, qwIdObjet, dwIdCode, nOptions);
    }

    /// <summary>
    /// Get the value of a static member of a class
    /// </summary>
    /// <remarks>Context is assumed to 0</remarks>
    /// <param name="sClasse">The WDL class name</param>
    /// <param name="sMembre">The static member idendifier, exampleb: WLLog:ACM_INFO</param>
    public static void GetMembreStatique(string sClasse, string sMembre)
    {
        // The member, static-member and collection overloads all fix the context at 0, matching
        // m_nContext.
        GetMembreStatique(0, sClasse, sMembre);
    }


    /// <summary>
    /// Set the value of a static member of a class
    /// </summary>
    /// <remarks>Context is assumed to 0</remarks>
    /// <param name="sClasse">The WDL class name</param>
    /// <param name="sMembre">The static member idendifier, exampleb: WLLog:ACM_INFO</param>
    public static void SetMembreStatique(string sClasse, string sMembre)
    {
        SetMembreStatique(0, sClasse, sMembre);
    }


    /// <summary>
    /// Get the value of a static collection of a class
    /// </summary>
    /// <remarks>Context is assumed to 0</remarks>
    /// <param name="sClasse">The WDL class name</param>
    /// <param name="sMembre">The static member idendifier, exampleb: WLLog:ACM_INFO</param>
    public static void GetVariableCollection(string sClasse, string sMembre)
    {
        GetVariableCollection(0, sClasse, sMembre);
    }

    /// <summary>
    /// Get the value of a static collection of a class
    /// </summary>
    /// <remarks>Context is assumed to 0</remarks>
    /// <param name="sClasse">The WDL class name</param>
    /// <param name="sMembre">The static member idendifier, exampleb: WLLog:ACM_INFO</param>
    public static void SetVariableCollection(string sClasse, string sMembre)
    {
        SetVariableCollection(0, sClasse, sMembre);
    }

    /// <summary>
    /// This only suppresses finalization and releases nothing. The VM keeps running until TermVM is
    /// called.
    /// </summary>
    public void Dispose()
    {
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// There is no static constructor, so the runtime only guarantees this initializer runs before
    /// gpclModuleInit is first read. That does not cover every static method call.
    /// </summary>
    private static CModuleInit gpclModuleInit = new CModuleInit();
}
}
