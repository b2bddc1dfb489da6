// A .NET caller of the library: values, a WL class in the VM, a component call and, with the
// argument "dialog", the generation error box.
using System;
using WL;

namespace Example
{
    /// <summary>
    /// Exercises the WL library from .NET in three stages: value arithmetic and comparisons, then a
    /// WL class instance in the VM before and after TermVM, then a component procedure registered
    /// as a .NET delegate on a fresh VM and called through a project. With the argument "dialog" it
    /// only raises the generation error and returns.
    /// </summary>
    unsafe class Conteneur : WDConteneur
    {
        public Conteneur(CVMNet* pclVM) { m_pclVMNet = pclVM; }
    }

    class Projet : WDProjet
    {
        public Projet(WDConteneur clConteneur) { m_clConteneur = clConteneur; }
    }

    static class Program
    {
        static unsafe void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "dialog")
            {
                WDAPINet.erreurGeneration("Example error");
                Console.WriteLine("erreurGeneration returned");
                return;
            }

            WDEntier clSomme = (WDEntier)new WDEntier("12").opPlus(new WDEntier(30));
            Console.WriteLine("12 + 30 = " + clSomme);
            Console.WriteLine("7 / 2 as a real = " + new WDReel(7).opDiv("2"));
            Console.WriteLine("\"ab\" + 5 = " + new WDChaine("ab").opPlus(new WDEntier(5)));
            // Under the loose rule both texts are trimmed and compared ignoring case, so " Abc "
            // matches "abc".
            Console.WriteLine("42 > 41: " + clSomme.opSup("41") + ", \" Abc \" ~= \"abc\": " + new WDChaine(" Abc ").opEgalSouple("abc"));
            Console.WriteLine("date: " + new WDDate(new DateTime(2024, 3, 5)));

            CClasseWDL clClasse = new CClasseWDL();
            CClasseWDL.InitVM("", args.Length > 0 ? args[0] : "", 0, 0);
            clClasse.AlloueInstance("MaClasse");
            Console.WriteLine("instance: " + clClasse.nGetInstance());
            CClasseWDL.AppelMethodeStatique((ulong)clClasse.nGetInstance(), 1, 0);
            Console.WriteLine("method called");
            CClasseWDL.TermVM();
            try
            {
                // The catch prints the message of the failure that this call raises once the VM
                // has ended.
                CClasseWDL.AppelMethodeStatique((ulong)clClasse.nGetInstance(), 1, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine("after TermVM: " + e.Message);
            }

            CVMNet* pclVM = vmnet.VMCree();
            vmnet.VMEnregistreProcedure(pclVM, 1, 2, tabParam => (int)tabParam[0] + (int)tabParam[1]);
            Projet clProjet = new Projet(new Conteneur(pclVM));
            Console.WriteLine("component (1, 2) with 40 and 2: " + clProjet.AppelComposante(1, 2, new object[] { 40, 2 }));
        }
    }
}
