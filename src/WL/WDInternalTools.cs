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
