// Ce fichier contient les classes suivantes :
// WDValue
using System;
using System.Runtime.InteropServices;
namespace WL
{
	public abstract partial class WDValue
	{
		unsafe protected WDValue()
		{
			m_pclAny = Module1.ConstructAny((CAny*)Module1.@new(32UL));
		}

		/// <summary>
		/// The text goes to the engine as a C string; the buffer is freed after the call.
		/// </summary>
		public unsafe override void setValeur(string sChaine)
		{
			IntPtr pszChaine = Marshal.StringToHGlobalAnsi(sChaine);
			try
			{
				this.setValeur((sbyte*)pszChaine.ToPointer());
			}
			finally
			{
				Marshal.FreeHGlobal(pszChaine);
			}
		}

		/// <summary>
		/// The text is kept in m_sString until the next set.
		/// </summary>
		public override string getString()
		{
			if (m_sString == null)
			{
				m_sString = (string)_pclLitValeur(19);
			}
			return m_sString;
		}

		public override int getInt()
		{
			return (int)_pclLitValeur(8);
		}

		public override long getLong()
		{
			return (long)_pclLitValeur(9);
		}

		public override double getDouble()
		{
			return (double)_pclLitValeur(12);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool getBoolean()
		{
			return (bool)_pclLitValeur(1);
		}

		/// <summary>
		/// The value converted by the engine to the type eType; a nonzero code is raised with the
		/// object's address and the type.
		/// </summary>
		unsafe private object _pclLitValeur(ushort eType)
		{
			object pclValeur;
			int nCodeErreur = variable.LitAnyWL(this.m_pclAny, eType, out pclValeur);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), eType);
			}
			return pclValeur;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opSup(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_ORDRE) > 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opSupEgal(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_ORDRE) >= 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opInf(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_ORDRE) < 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opInfEgal(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_ORDRE) <= 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opEgal(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_ORDRE) == 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opDiff(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_ORDRE) != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opCommencePar(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_COMMENCE_PAR) == 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opEgalSouple(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_SOUPLE) == 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe protected bool _opEgalTresSouple(CAny* pclVal)
		{
			return _nCompare(pclVal, operster.COMPARE_TRES_SOUPLE) == 0;
		}

		/// <summary>
		/// Both operands stay unchanged. On failure both engine addresses are passed to the error
		/// handler, as the arithmetic operators do.
		/// </summary>
		unsafe private int _nCompare(CAny* pclVal, int eRegle)
		{
			int nResultat = 0;
			int nCodeErreur = operster.nCompare(this.m_pclAny, pclVal, eRegle, &nResultat);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), variable.GetAdrObjAnyWL(pclVal));
			}
			return nResultat;
		}
	}
}
