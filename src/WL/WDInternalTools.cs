// Ce fichier contient les classes suivantes :
// WDConteneur
// WDProjet
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;

namespace WL
{
	public class WDConteneur
    {
		public WDObjet ExecutePCode(WDChaine sNomObjet, WDChaine sNomMethode, object pParam)
		{
			return null;
		}
		/// <summary>
		/// This frees the VM held by m_pclVMNet; the pointer keeps its value afterwards.
		/// </summary>
		unsafe public void DechargeVM()
		{
			vmnet.VMObjetFree(m_pclVMNet);
		}
		unsafe protected CVMNet* _pclGetVMNetChild()
		{
			return vmnet.VMHotReloadChildVM(m_pclVMNet);
		}
		/// <summary>
		/// Calls the procedure nFonction of the component's module nModule with the parameters of
		/// pParam, counted by _nDetermineParamNbr. The result comes back in the wrapper of its
		/// type, null when there is none; a failed call throws the VM's error.
		/// </summary>
		unsafe public WDObjet AppelComposante(int nModule, int nFonction, object pParam)
		{
			int nNbParam = _nDetermineParamNbr(pParam);
			CAny** ppclParam = stackalloc CAny*[nNbParam];
			for (int i = 0; i < nNbParam; i++)
			{
				ppclParam[i] = Module1.AllocateAny(pParam.GetType().IsArray ? ((System.Array)pParam).GetValue(i) : pParam, null, null, null);
			}
			CAny* pclResultat = Module1.ConstructAny((CAny*)Module1.@new(32UL));
			if (vmnet.VMAppelComposante(m_pclVMNet, nModule, nFonction, ppclParam, nNbParam, pclResultat) == 0)
			{
				Module1.ThrowNativeError(Module1.GetLastVMError(m_pclVMNet));
			}
			WDValue pclRetour;
			switch (pclResultat->m_eType)
			{
				case 1: pclRetour = new WDBooleen(); break;
				case 8: pclRetour = new WDEntier(); break;
				case 10: pclRetour = new WDMonetaire(); break;
				case 12: pclRetour = new WDReel(); break;
				case 19: pclRetour = new WDChaine(""); break;
				case 24: pclRetour = new WDDate(); break;
				case 25: pclRetour = new WDHeure(); break;
				case 26: pclRetour = new WDDateHeure(); break;
				default: return null;
			}
			initialisation.CopieAnyVersAnyWL(pclRetour._pclGetInternalValue(), pclResultat);
			return pclRetour;
		}
		/// <summary>
		/// Parameter count rule: null counts 0, a non-array counts 1, and an array counts its
		/// length, so an empty array counts 0.
		/// </summary>
		protected int _nDetermineParamNbr(object pParam)
		{
			if (pParam == null)
			{
				return 0;
			}
			else if (!pParam.GetType().IsArray)
			{
				return 1;
			}
			return ((System.Array)pParam).Length;
		}

		unsafe protected CVMNet* m_pclVMNet;

		protected object m_Object;

		protected WDConteneur m_pclConteneurParent;

        protected System.Reflection.Assembly m_pclCallingAssembly;

	};

	public class WDProjet : WDObjet
	{
		public WDObjet AppelComposante(int nModule, int nFonction, object pParam)
		{
			return (m_clConteneur.AppelComposante(nModule, nFonction, pParam));
		}

		protected void _DechargeVM()
		{
			m_clConteneur.DechargeVM();
		}
		protected WDConteneur m_clConteneur;
	}

}
