/*
 * Tests the native bridge in Module1 that lets the VM work with .NET types: type and method
 * handles, method lookup by name and parameter type codes, invocation on a stack of CSLevel
 * values, member and array access, type-code mapping and value marshalling. The helpers build the
 * inputs the tests share. TypeDe fills a CDotNetType with a type handle and a method table, Niveau
 * turns a managed value into a level, and Cherche runs FindMethod with a name and a list of codes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

namespace WL.Tests
{
    public unsafe class BridgeTests
    {
        /// <summary>
        /// Copies the text into unmanaged memory as an ANSI string, the form the bridge takes names
        /// and paths in.
        /// </summary>
        static sbyte* Ansi(string s) { return (sbyte*)Marshal.StringToHGlobalAnsi(s); }

        /// <summary>
        /// Builds the descriptor as a 16-byte block whose m_hType handle holds the Type and
        /// m_hMethods the given array, so method numbers passed to the bridge are indices into
        /// tabMethodes.
        /// </summary>
        static CDotNetType* TypeDe(Type pType, System.Reflection.MethodInfo[] tabMethodes)
        {
            CDotNetType* pclType = (CDotNetType*)Module1.@new(16UL);
            Module1.AllocTypeHandle(&pclType->m_hType, pType);
            Module1.AllocHandle(&pclType->m_hMethods, tabMethodes);
            return pclType;
        }

        /// <summary>
        /// Pushes one managed value into an empty level and returns it by value, ready to sit on a
        /// level stack or act as a single argument.
        /// </summary>
        static CSLevel Niveau(object pValeur)
        {
            CSLevel stNiveau = new CSLevel();
            Module1.PushValue(&stNiveau, pValeur);
            return stNiveau;
        }

        static System.Reflection.MethodInfo Cherche(CDotNetType* pclType, string sNom, params ushort[] tabTypes)
        {
            // The array stays pinned for the whole FindMethod call because the descriptor keeps a
            // raw pointer into it.
            fixed (ushort* peTypes = tabTypes)
            {
                STMethodeDotNet stMethode = new STMethodeDotNet { m_pszNom = Ansi(sNom), m_nNbParam = tabTypes.Length, m_peTypeParam = peTypes };
                STOperationDotNet stOperation = new STOperationDotNet();
                return Module1.FindMethod(pclType, null, &stMethode, &stOperation);
            }
        }

        [Fact]
        public void TheVMReachesMathThroughTheBridge()
        {
            System.Reflection.MethodInfo[] tabMethodes = typeof(Math).GetMethods();
            CDotNetType* pclType = TypeDe(typeof(Math), tabMethodes);
            Assert.Equal(tabMethodes.Length, Module1.GetMethodCount(pclType));
            // Method number 3 yields a method descriptor whose handle resolves to the very same
            // MethodInfo object; that descriptor is released on its own, apart from the type.
            CDotNetMethod* pclMethode = (CDotNetMethod*)Module1.GetMethodAt(pclType, 3);
            Assert.Same(tabMethodes[3], Module1.GetMethodInfoFromHandle(&pclMethode->m_hMethod));
            Module1.ReleaseMethod(pclMethode);

            // Two parameters with code 8, which ToSystemType maps to int, select Max(int, int)
            // among the Max overloads.
            System.Reflection.MethodInfo pMax = Cherche(pclType, "Max", 8, 8);
            Assert.Equal(typeof(Math).GetMethod("Max", new[] { typeof(int), typeof(int) }), pMax);
            CSLevel* pclPile = stackalloc CSLevel[2];
            pclPile[0] = Niveau(3);
            pclPile[1] = Niveau(9);
            STOperationDotNet stOperation = new STOperationDotNet();
            // Two levels in and one result: Max(3, 9) returns 1 for success and leaves 9, with
            // code 8, in pclPile[0].
            Assert.Equal(1, Module1.InvokeMethodByNumber(pclType, Array.IndexOf(tabMethodes, pMax), pclPile, 2, 1, &stOperation));
            Assert.Equal(8, Module1.GetLevelType(pclPile));
            Assert.Equal(9, Module1.PopValueAs(pclPile, typeof(int), &stOperation));
            Module1.ReleaseType(pclType);
        }

        public static class Membres
        {
            public static int Champ = 4;
            public static string Texte { get; set; } = "a";
            public static double[,] Tableau = new double[2, 3];
            public static void Methode() { }
        }

        [Fact]
        public void TheVMReadsAndWritesStaticMembersAndElements()
        {
            System.Reflection.MemberInfo[] tabMembres = typeof(Membres).GetMembers();
            // Member numbers are positions in the GetMembers array; a name that is not found gives
            // -1.
            Func<string, int> fNumero = sNom => Array.FindIndex(tabMembres, pMembre => pMembre.Name == sNom);
            CDotNetType* pclType = TypeDe(typeof(Membres), new System.Reflection.MethodInfo[0]);
            STOperationDotNet stOperation = new STOperationDotNet();
            CSLevel stNiveau = new CSLevel();
            Assert.Equal(1, Module1.ReadMemberValue(pclType, fNumero("Champ"), &stNiveau, 0, null, &stOperation));
            Assert.Equal(4, Module1.PopValueAs(&stNiveau, typeof(int), &stOperation));
            stNiveau = Niveau("b");
            Assert.Equal(1, Module1.WriteMemberValue(pclType, fNumero("Texte"), &stNiveau, 0, null, &stOperation));
            Assert.Equal("b", Membres.Texte);

            // Indices {1, 2} address Tableau[1, 2], inside its 2 by 3 bounds, and the count 2
            // matches the array's rank.
            int* pnIndices = stackalloc int[2] { 1, 2 };
            stNiveau = Niveau(2.5);
            Assert.Equal(1, Module1.WriteArrayElement(pclType, fNumero("Tableau"), &stNiveau, 2, pnIndices, &stOperation));
            stNiveau = new CSLevel();
            Assert.Equal(1, Module1.ReadArrayElement(pclType, fNumero("Tableau"), &stNiveau, 2, pnIndices, &stOperation));
            Assert.Equal(2.5, Module1.PopValueAs(&stNiveau, typeof(double), &stOperation));

            // Methode is a method, not a field or property, so reading it returns 0 and the error
            // message names the member.
            Assert.Equal(0, Module1.ReadMemberValue(pclType, fNumero("Methode"), &stNiveau, 0, null, &stOperation));
            Assert.Contains("Methode", Module1.ReadAnsiString((sbyte*)stOperation.m_clErreur.m_pszMessage));
            Module1.ReleaseType(pclType);
        }

        [Fact]
        public void LookupIsExactThenCompatibleThenNone()
        {
            CDotNetType* pclType = TypeDe(typeof(Math), typeof(Math).GetMethods());
            // Code 8 maps to int, yet it finds Sqrt(double), so lookup accepts a convertible
            // parameter type; Round with code 12 resolves to Round(double).
            Assert.Equal(typeof(Math).GetMethod("Sqrt"), Cherche(pclType, "Sqrt", 8));
            Assert.Equal(typeof(Math).GetMethod("Round", new[] { typeof(double) }), Cherche(pclType, "Round", 12));
            // A wrong parameter count or an unknown name gives null rather than an exception.
            Assert.Null(Cherche(pclType, "Sqrt", 8, 8));
            Assert.Null(Cherche(pclType, "Nope"));
            Module1.ReleaseType(pclType);
        }

        [Fact]
        public void AThrowingMethodGivesZeroWithTheError()
        {
            CDotNetType* pclType = TypeDe(typeof(int), new[] { typeof(int).GetMethod("Parse", new[] { typeof(string) }) });
            CSLevel stNiveau = Niveau("abc");
            STOperationDotNet stOperation = new STOperationDotNet();
            // Parsing "abc" throws FormatException; the bridge returns 0 and copies the exception
            // message into the operation's error, compared here with the text the same parse
            // throws directly.
            Assert.Equal(0, Module1.InvokeMethodByNumber(pclType, 0, &stNiveau, 1, 1, &stOperation));
            Assert.Equal(Assert.Throws<FormatException>(() => int.Parse("abc")).Message, Module1.ReadAnsiString((sbyte*)stOperation.m_clErreur.m_pszMessage));
            // A plain object gets code 65024, and passing it where a string is required also
            // returns 0.
            stNiveau = Niveau(new object());
            Assert.Equal(65024, Module1.GetLevelType(&stNiveau));
            Assert.Equal(0, Module1.InvokeMethodByNumber(pclType, 0, &stNiveau, 1, 1, &stOperation));
        }

        [Fact]
        public void TypeCodesBothWays()
        {
            Assert.Equal(8, Module1.GetNativeTypeCode(42));
            Assert.Equal(typeof(int), Module1.ToSystemType(8));
            // Each listed code comes back unchanged after the trip to a System.Type and back.
            foreach (ushort eType in new ushort[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 15, 17, 19, 26, 27 })
            {
                Assert.Equal(eType, Module1.GetNativeTypeCode(Module1.ToSystemType(eType)));
            }
            // Decimal maps to 13 and Uri, like a plain object, to 65024.
            Assert.Equal(13, Module1.GetNativeTypeCode(1.5m));
            Assert.Equal(65024, Module1.GetNativeTypeCode(new Uri("http://localhost/")));
            int bSpecial;
            // AllocateAny reports a plain object as special through bSpecial, while a string is
            // not special and is stored with code 19.
            Module1.AllocateAny(new object(), null, null, null, &bSpecial);
            Assert.Equal(1, bSpecial);
            CAny* pclAny = Module1.AllocateAny("x", null, null, &bSpecial);
            Assert.Equal(0, bSpecial);
            Assert.Equal(19, pclAny->m_eType);
        }

        [Fact]
        public void DatesDecimalsAndTextsCrossTheBridge()
        {
            DateTime dt = new DateTime(2024, 3, 5, 14, 7, 59, 123);
            CDateTime stDate;
            Module1.WriteDateTime(&stDate, ref dt);
            Assert.Equal(dt, Module1.ReadDateTime(&stDate));
            long nDecimal;
            // WriteDecimal returns code 13 and stores in nDecimal a pointer to the value, which is
            // read back by dereferencing it.
            Assert.Equal(13, Module1.WriteDecimal(&nDecimal, 1.5m, null));
            Assert.Equal(1.5m, *(decimal*)nDecimal);
            CTString stTexte;
            // Accented text is expected to survive the ANSI conversion both ways.
            Module1.WriteAnsiString(&stTexte, "été");
            Assert.Equal("été", Module1.ReadAnsiString(stTexte.m_pszTexte));

            CXError stErreur = new CXError();
            // Types resolve by full name; an unknown name gives null and leaves a non-empty
            // message in the error.
            Assert.Equal(typeof(System.Text.StringBuilder), Module1.LoadTypeByName(Ansi("System.Text.StringBuilder"), &stErreur));
            Assert.Null(Module1.LoadTypeByName(Ansi("No.Such.Type"), &stErreur));
            Assert.False(string.IsNullOrEmpty(Module1.ReadAnsiString((sbyte*)stErreur.m_pszMessage)));
        }

        [Fact]
        public void InstancesCompareByTheirObjects()
        {
            CDotNetInstance stA, stB, stC;
            // A and B hold the same text in separate handles and compare as 0, while C holds
            // different text and does not.
            Module1.SetObjectTarget(Module1.AllocObjectHandle(&stA.m_hObject), "a");
            Module1.SetObjectTarget(Module1.AllocObjectHandle(&stB.m_hObject), "a");
            Module1.SetObjectTarget(Module1.AllocObjectHandle(&stC.m_hObject), "c");
            Assert.Equal(0, Module1.CompareInstances(null, (IDotNetInstance*)&stA, (IDotNetInstance*)&stB));
            Assert.NotEqual(0, Module1.CompareInstances(null, (IDotNetInstance*)&stA, (IDotNetInstance*)&stC));

            CDotNetFinder stFinder;
            // The directory handle must be allocated first; each AddSearchDirectory returns 1 and
            // appends, so the list keeps insertion order.
            Module1.AllocObjectHandle(&stFinder.m_hDirectories);
            Assert.Equal(1, Module1.AddSearchDirectory(&stFinder, Ansi("/a")));
            Module1.AddSearchDirectory(&stFinder, Ansi("/b"));
            Assert.Equal(new List<string> { "/a", "/b" }, Module1.GetObjectFromHandle(&stFinder.m_hDirectories));
        }

        [Fact]
        public void DestroyFreesEachSlot()
        {
            // p gives two adjacent handle slots that each destroy routine reads as the first two
            // fields of its descriptor.
            long* p = stackalloc long[2];
            Action<Action> fAlloue = fDestroy =>
            {
                // Each slot receives its own handle value, so a freed slot shows up as 0.
                p[0] = Module1.AllocObjectHandle((ObjectHandle*)p)->m_hHandle;
                p[1] = Module1.AllocObjectHandle((ObjectHandle*)(p + 1))->m_hHandle;
                fDestroy();
            };
            // Assembly and type descriptors free both slots.
            fAlloue(() => Module1.DestroyAssembly((CDotNetAssembly*)p, 0));
            Assert.True(p[0] == 0 && p[1] == 0);
            fAlloue(() => Module1.DestroyType((CDotNetType*)p, 0));
            Assert.True(p[0] == 0 && p[1] == 0);
            // The other descriptor kinds free only the first slot, so the second is freed by hand
            // before the next round reuses p.
            foreach (Action fDestroy in new Action[] {
                () => Module1.DestroyConstructor((CDotNetConstructor*)p, 0), () => Module1.DestroyField((CDotNetField*)p, 0),
                () => Module1.DestroyInstance((CDotNetInstance*)p, 0), () => Module1.DestroyMethod((CDotNetMethod*)p, 0),
                () => Module1.DestroyModule((CDotNetModule*)p, 0), () => Module1.DestroyParameter((CDotNetParameter*)p, 0),
                () => Module1.DestroyProperty((CDotNetProperty*)p, 0), () => Module1.DestroyAssemblyInfo((CDotNetFinder.CAssemblyInfo*)p, 0) })
            {
                fAlloue(fDestroy);
                Assert.Equal(0, p[0]);
                Module1.FreeObjectHandle((ObjectHandle*)(p + 1));
            }
        }
    }
}
