/*
 * Tests the VM's life cycle and the calls that need it. It covers loading a WL library through
 * CClasseWDL, bracketing calls, unloading, and component calls that go from a WDProjet through its
 * container's VM to the procedures registered there. Conteneur and Projet set the protected VM
 * pointer and container, which lets a test wire a project to a VM it created.
 */
using System;
using System.IO;
using Xunit;

namespace WL.Tests
{
    public unsafe class VMTests
    {
        class Conteneur : WDConteneur
        {
            public Conteneur(CVMNet* pclVM) { m_pclVMNet = pclVM; }
            /// <summary>
            /// Exposes the protected child-VM accessor so a test can call through a child VM.
            /// </summary>
            public CVMNet* pclEnfant() { return _pclGetVMNetChild(); }
        }

        class Projet : WDProjet
        {
            public Projet(WDConteneur clConteneur) { m_clConteneur = clConteneur; }
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file, used as the library path by the
        /// library-loading tests.
        /// </summary>
        static readonly string s_sWDL = Path.GetTempFileName();

        static void AssertVMError(Action fAppel)
        {
            Assert.Equal("No WL library is loaded.", Assert.Throws<Exception>(fAppel).Message);
        }

        [Fact]
        public void VMLife()
        {
            string sAbsent = s_sWDL + ".absent";
            // Loading a missing file raises an exception whose message names the path.
            Assert.Contains(sAbsent, Assert.Throws<Exception>(() => CClasseWDL.InitVM("", sAbsent, 0, 0)).Message);
            // nInitVM returns 1 with no second path and 2 with one that exists; a missing second
            // path raises just like a missing first one.
            Assert.Equal(1, CClasseWDL.nInitVM("", s_sWDL, 0, 0, null));
            Assert.Equal(2, CClasseWDL.nInitVM("", s_sWDL, 0, 0, s_sWDL));
            Assert.Contains(sAbsent, Assert.Throws<Exception>(() => CClasseWDL.nInitVM("", s_sWDL, 0, 0, sAbsent)).Message);
            // PrepareAppel and TermineAppel bracket a call, and once the bracket closes the VM's
            // count of calls in progress is back to 0.
            CClasseWDL.PrepareAppel();
            CClasseWDL.AppelMethodeStatique(1, 1, 0);
            CClasseWDL.TermineAppel();
            Assert.Equal(0, vmnet.Etat(Module1.gpclAccesVM).m_nAppelsEnCours);
            CClasseWDL.TermVM();
            // After TermVM both a static call and xThrowVMError raise the no-library message.
            AssertVMError(() => CClasseWDL.AppelMethodeStatique(-1, 1, 1, 0));
            AssertVMError(CClasseWDL.xThrowVMError);
        }

        [Fact]
        public void WLClassesWorkOnlyWhileALibraryIsLoaded()
        {
            CClasseWDL.InitVM("", s_sWDL, 0, 0);
            CClasseWDL clPremier = new CClasseWDL(), clSecond = new CClasseWDL();
            // Both allocation overloads give a nonzero instance number, distinct for each object.
            clPremier.AlloueInstance("C");
            clSecond.AlloueInstance(0, "C");
            Assert.NotEqual(0, clPremier.nGetInstance());
            Assert.NotEqual(clPremier.nGetInstance(), clSecond.nGetInstance());
            CClasseWDL.AppelMethodeStatique((ulong)clPremier.nGetInstance(), 1, 0);
            CClasseWDL.GetMembreStatique("C", "m");
            CClasseWDL.SetMembreStatique("C", "m");
            CClasseWDL.GetVariableCollection("C", "m");
            CClasseWDL.SetVariableCollection("C", "m");

            // After unloading, an object allocated earlier can no longer allocate, and the static
            // member and collection accessors raise too.
            CClasseWDL.TermVM();
            AssertVMError(() => clPremier.AlloueInstance("C"));
            AssertVMError(() => CClasseWDL.GetMembreStatique("C", "m"));
            AssertVMError(() => CClasseWDL.SetMembreStatique("C", "m"));
            AssertVMError(() => CClasseWDL.GetVariableCollection("C", "m"));
            AssertVMError(() => CClasseWDL.SetVariableCollection("C", "m"));
        }

        [Fact]
        public void ComponentCalls()
        {
            CVMNet* pclVM = vmnet.VMCree();
            // Procedures are keyed by two numbers: (1, 2) adds its first two arguments, (1, 3)
            // counts them, (1, 4) returns the first and (1, 5) returns null.
            vmnet.VMEnregistreProcedure(pclVM, 1, 2, tabParam => (int)tabParam[0] + (int)tabParam[1]);
            vmnet.VMEnregistreProcedure(pclVM, 1, 3, tabParam => tabParam.Length);
            vmnet.VMEnregistreProcedure(pclVM, 1, 4, tabParam => tabParam[0]);
            vmnet.VMEnregistreProcedure(pclVM, 1, 5, tabParam => null);
            Conteneur clConteneur = new Conteneur(pclVM);
            Projet clProjet = new Projet(clConteneur);

            // The result is wrapped by its .NET type, so 40 + 2 comes back as a WDEntier holding
            // 42.
            WDObjet clResultat = clProjet.AppelComposante(1, 2, new object[] { 40, 2 });
            Assert.IsType<WDEntier>(clResultat);
            Assert.Equal(42, clResultat.getInt());
            // null and an empty array both count as no arguments, while an int[] or a lone string
            // counts as one.
            Assert.Equal(0, clProjet.AppelComposante(1, 3, null).getInt());
            Assert.Equal(0, clProjet.AppelComposante(1, 3, new object[0]).getInt());
            Assert.Equal(1, clProjet.AppelComposante(1, 3, new[] { 7 }).getInt());
            Assert.Equal(1, clProjet.AppelComposante(1, 3, "x").getInt());
            // Echoing one argument shows the wrapping for each type: string, double, bool and
            // DateTime become WDChaine, WDReel, WDBooleen and WDDateHeure, and null stays null.
            Assert.Equal("x", Assert.IsType<WDChaine>(clProjet.AppelComposante(1, 4, "x")).getString());
            Assert.IsType<WDReel>(clProjet.AppelComposante(1, 4, 1.5));
            Assert.IsType<WDBooleen>(clProjet.AppelComposante(1, 4, true));
            Assert.IsType<WDDateHeure>(clProjet.AppelComposante(1, 4, DateTime.Now));
            Assert.Null(clProjet.AppelComposante(1, 5, null));
            // An unregistered pair raises an exception whose message contains the pair as "9, 9".
            Assert.Contains("9, 9", Assert.Throws<Exception>(() => clProjet.AppelComposante(9, 9, null)).Message);

            // A child VM taken from the container reaches the same registered procedures.
            CVMNet* pclEnfant = clConteneur.pclEnfant();
            Assert.Equal(42, new Projet(new Conteneur(pclEnfant)).AppelComposante(1, 2, new object[] { 40, 2 }).getInt());

            clConteneur.DechargeVM();
            // After DechargeVM the project's calls fail.
            Assert.ThrowsAny<Exception>(() => clProjet.AppelComposante(1, 2, new object[] { 40, 2 }));
        }
    }
}
