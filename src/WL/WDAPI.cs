// Ce fichier contient les classes suivantes :
// WDValue
// WDEntier
// WDChaine
// WDReel
// WDBooleen
// WDDate
// WDDateHeure
// WDHeure
// WDMonetaire
// WDAPINet
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace WL
{
	public abstract partial class WDValue : WDObjet
	{
		/// <summary>
		/// Type code that identifies each concrete value class; setValeur(DateTime) and
		/// _OnSetValeur both branch on or pass it, and every subclass shown returns a fixed number.
		/// </summary>
		public abstract override ushort eGetTypeWL();

		/// <summary>
		/// Each subclass in this file builds a new instance of its own class from this one, so a
		/// clone takes its value through setValeur(WDObjet).
		/// </summary>
		public abstract override WDObjet pclGetClone();

		/// <summary>
		/// Binary operators use this to get a result object of the same class as the left operand;
		/// the cast holds for every subclass shown because each clone is its own class.
		/// </summary>
		public virtual WDValue pclGetCloneValue()
		{
			return (WDValue)this.pclGetClone();
		}

		/// <summary>
		/// Turns a DateTime into digits laid out for the target type, chosen by eGetTypeWL: 24
		/// (WDDate) keeps the date only, 25 (WDHeure) keeps hours and minutes, and every other
		/// code, WDDateHeure's 26 included, gets the full 17-digit stamp.
		/// </summary>
		public override void setValeur(DateTime stDateTime)
		{
			string valeur;

			switch (this.eGetTypeWL())
			{
				case 24:
					// 2024-03-05 gives "20240305".
					valeur = stDateTime.ToString("yyyyMMdd");
					break;
				// A time of 14:05:59 gives "1405"; the seconds and milliseconds are dropped, not
				// rounded.
				case 25:
					valeur = stDateTime.ToString("HHmm");
					break;
				// Four digits of year, then month, day, hour, minute, second and three digits of
				// milliseconds, so 14:05:09.123 on any day ends in "140509123".
				default:
					valeur = stDateTime.ToString("yyyyMMddHHmmssfff");
					break;
			}

			// Every branch funnels into the string overload, so the text-to-type conversion for
			// dates happens there and not here.
			this.setValeur(valeur);
		}

		/// <summary>
		/// Each typed setter follows the same two steps: copy the input into m_pclAny, then call
		/// _OnSetValeur, which must come second because it acts on the value just written.
		/// </summary>
		public unsafe override void setValeur(sbyte* pszChaine)
		{
			variable.CopieCVersAnyWL(m_pclAny, pszChaine);

			_OnSetValeur();
		}

		public unsafe override void setValeur(double dDouble)
		{
			variable.CopieDoubleVersAnyWL(m_pclAny, dDouble);

			_OnSetValeur();
		}

		/// <summary>
		/// The bool is passed to the native side as 1 or 0.
		/// </summary>
		public unsafe override void setValeur([MarshalAs(UnmanagedType.U1)]bool bBooleen)
		{
			variable.CopieBooleenVersAnyWL(m_pclAny, (bBooleen) ? 1 : 0);

			_OnSetValeur();
		}

		public unsafe override void setValeur(Int64 nEntier)
		{
			variable.CopieEntier64VersAnyWL(m_pclAny, nEntier);

			_OnSetValeur();
		}

		public unsafe override void setValeur(int nEntier)
		{
			variable.CopieEntier32VersAnyWL(m_pclAny, nEntier);

			_OnSetValeur();
		}

		/// <summary>
		/// Copies from the other object's native value, so a null obj throws NullReferenceException
		/// before anything is written; the clone constructors of every subclass go through here.
		/// </summary>
		public unsafe override void setValeur(WDObjet obj)
		{
			initialisation.CopieAnyVersAnyWL(m_pclAny, obj._pclGetInternalValue());

			_OnSetValeur();
		}

		/// <summary>
		/// The string overloads wrap the text in a WDChaine (type 19) and reuse the WDObjet
		/// overload, so the right operand is always handled as a string value, never parsed as a
		/// number first.
		/// </summary>
		public override WDObjet opPlus(string strChaine)
		{
			WDObjet obj1 = new WDChaine(strChaine);
			return this.opPlus(obj1);
		}

		/// <summary>
		/// The public operators only unwrap the operand's native value and delegate to the
		/// protected helpers below, which do the cloning and error handling.
		/// </summary>
		public unsafe override WDObjet opPlus(WDObjet obj)
		{
			return _opPlus(obj._pclGetInternalValue());
		}

		public override WDObjet opMoins(string strChaine)
		{
			WDObjet obj1 = new WDChaine(strChaine);
			return this.opMoins(obj1);
		}

		public unsafe override WDObjet opMoins(WDObjet obj)
		{
			return _opMoins(obj._pclGetInternalValue());
		}

		public override WDObjet opMult(string strChaine)
		{
			WDObjet obj1 = new WDChaine(strChaine);
			return this.opMult(obj1);
		}

		public unsafe override WDObjet opMult(WDObjet obj)
		{
			return _opMult(obj._pclGetInternalValue());
		}

		public override WDObjet opDiv(string strChaine)
		{
			WDObjet obj1 = new WDChaine(strChaine);
			return this.opDiv(obj1);
		}

		public unsafe override WDObjet opDiv(WDObjet obj)
		{
			return _opDiv(obj._pclGetInternalValue());
		}

		/// <summary>
		/// The comparison results are marshalled as a single byte; the string overloads follow the
		/// same wrap-then-dispatch rule as the arithmetic ones.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opSup(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opSup(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opSup(WDObjet obj)
		{
			return _opSup(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opSupEgal(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opSupEgal(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opSupEgal(WDObjet obj)
		{
			return _opSupEgal(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opInf(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opInf(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opInf(WDObjet obj)
		{
			return _opInf(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opInfEgal(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opInfEgal(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opInfEgal(WDObjet obj)
		{
			return _opInfEgal(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opEgal(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opEgal(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opEgal(WDObjet obj)
		{
			return _opEgal(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opDiff(string strChaine)
		{
			WDObjet obj1 = new WDChaine(strChaine);
			return this.opDiff(obj1);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opDiff(WDObjet obj)
		{
			return _opDiff(obj._pclGetInternalValue());
		}

		/// <summary>
		/// Unlike the binary operators, increment and decrement change this object in place and
		/// return it, then run _OnSetValeur as the setters do; a non-zero native code is raised
		/// before that step.
		/// </summary>
		public unsafe override WDObjet opInc()
		{
			int nCodeErreur = initialisation.WLPAutoIncVersAny(m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, 0, 0);
			}
			_OnSetValeur();
			return this;
		}

		public unsafe override WDObjet opDec()
		{
			int nCodeErreur = initialisation.WLPAutoDecVersAny(m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, 0, 0);
			}
			_OnSetValeur();
			return this;
		}

		/// <summary>
		/// Negation leaves this value untouched: it clones first and has the native call write the
		/// negated value into the clone.
		/// </summary>
		public unsafe override WDObjet opMoinsUnaire()
		{
			int nCodeErreur;
			WDValue pclRetour = this.pclGetCloneValue();
			nCodeErreur = operster.nNegatif(m_pclAny, pclRetour.m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, 0, 0);
			}
			return pclRetour;
		}

		public override WDObjet opMod(string strChaine)
		{
			WDObjet obj1 = new WDChaine(strChaine);
			return this.opMod(obj1);
		}

		public unsafe override WDObjet opMod(WDObjet obj)
		{
			return _opMod(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opCommencePar(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opCommencePar(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opCommencePar(WDObjet obj)
		{
			return _opCommencePar(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opEgalSouple(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opEgalSouple(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opEgalSouple(WDObjet obj)
		{
			return _opEgalSouple(obj._pclGetInternalValue());
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool opEgalTresSouple(string strChaine)
		{
			WDObjet pclObj = new WDChaine(strChaine);
			return this.opEgalTresSouple(pclObj);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe override bool opEgalTresSouple(WDObjet obj)
		{
			return _opEgalTresSouple(obj._pclGetInternalValue());
		}

		/// <summary>
		/// Runs after every write to m_pclAny: it drops m_sString and calls LibereAnyWL with this
		/// object's type code.
		/// </summary>
		unsafe protected void _OnSetValeur()
		{
			this.m_sString = null;

			// A non-zero code means the call failed; the error is raised with the object's native
			// address and its type code so the message can point at the value.
			int nCodeErreur = initialisation.LibereAnyWL(this.m_pclAny, this.eGetTypeWL());

			if (nCodeErreur != 0)
			{
				int nAdrObj = variable.GetAdrObjAnyWL(this.m_pclAny);
				errMan.LeveErreurWL(nCodeErreur, nAdrObj, this.eGetTypeWL());
			}
		}

		/// <summary>
		/// Shared shape of the five arithmetic helpers: clone this, pass the left value, the right
		/// value and the clone's value to the native operation, and return the clone, so neither
		/// operand changes. For example, a WDEntier holding 7 plus a string "3" yields a new
		/// WDEntier, with 7 still in the original.
		/// </summary>
		unsafe protected WDObjet _opPlus(CAny* pclVal)
		{
			int nCodeErreur;
			WDValue pclRetour = this.pclGetCloneValue();
			// The clone's native value is the output slot, which is why the clone is made before
			// the call.
			nCodeErreur = operster.nAjoute(this.m_pclAny, pclVal, pclRetour.m_pclAny);
			if (nCodeErreur != 0)
			{
				// On failure the error carries the native addresses of both operands, left then
				// right; the clone is still returned if raising the error does not throw.
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), variable.GetAdrObjAnyWL(pclVal));
			}
			return pclRetour;
		}

		unsafe protected WDObjet _opMoins(CAny* pclVal)
		{
			int nCodeErreur;
			WDValue pclRetour = this.pclGetCloneValue();
			nCodeErreur = operster.nSoustrait(this.m_pclAny, pclVal, pclRetour.m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), variable.GetAdrObjAnyWL(pclVal));
			}
			return pclRetour;
		}

		unsafe protected WDObjet _opMult(CAny* pclVal)
		{
			int nCodeErreur;
			WDValue pclRetour = this.pclGetCloneValue();
			nCodeErreur = operster.nMultiplie(this.m_pclAny, pclVal, pclRetour.m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), variable.GetAdrObjAnyWL(pclVal));
			}
			return pclRetour;
		}

		unsafe protected WDObjet _opDiv(CAny* pclVal)
		{
			int nCodeErreur;
			WDValue pclRetour = this.pclGetCloneValue();
			nCodeErreur = operster.nDivise(this.m_pclAny, pclVal, pclRetour.m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), variable.GetAdrObjAnyWL(pclVal));
			}
			return pclRetour;
		}

		unsafe protected WDObjet _opMod(CAny* pclVal)
		{
			int nCodeErreur;
			WDValue pclRetour = this.pclGetCloneValue();
			nCodeErreur = operster.nModulo(this.m_pclAny, pclVal, pclRetour.m_pclAny);
			if (nCodeErreur != 0)
			{
				errMan.LeveErreurWL(nCodeErreur, variable.GetAdrObjAnyWL(this.m_pclAny), variable.GetAdrObjAnyWL(pclVal));
			}
			return pclRetour;
		}

		/// <summary>
		/// Exposes the native value so that another WDValue can read it as a right operand or as a
		/// copy source.
		/// </summary>
		public unsafe override CAny* _pclGetInternalValue() { return m_pclAny; }

		/// <summary>
		/// Native value behind this object; every setter writes it and every operator reads it.
		/// </summary>
		protected unsafe CAny* m_pclAny;

		/// <summary>
		/// Cleared by _OnSetValeur on every change, so it never outlives the value it was taken
		/// from.
		/// </summary>
		protected string m_sString;
	}
	/// <summary>
	/// Integer value, type code 8; its conversions to and from int go through the int constructor
	/// and getInt.
	/// </summary>
	public class WDEntier : WDValue
	{
		public WDEntier(DateTime val)
		{
			this.setValeur(val);
		}
		public WDEntier(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDEntier(string val)
		{
			this.setValeur(val);
		}
		public WDEntier([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDEntier(double val)
		{
			this.setValeur(val);
		}
		public WDEntier(Int64 val)
		{
			this.setValeur(val);
		}
		public WDEntier(int val)
		{
			this.setValeur(val);
		}
		/// <summary>
		/// Starts at 0 through the int setter.
		/// </summary>
		public WDEntier()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDEntier(this);
		}

		public override ushort eGetTypeWL()
		{
			return 8;
		}

		public static explicit operator WDEntier(int Val) { return new WDEntier(Val); }
		/// <summary>
		/// A null WDEntier throws NullReferenceException here, since getInt is called on it.
		/// </summary>
		public static explicit operator int(WDEntier pclObj) { return pclObj.getInt(); }
	}
	/// <summary>
	/// String value, type code 19; it has no parameterless constructor, so callers pass "" for an
	/// empty one.
	/// </summary>
	public class WDChaine : WDValue
	{
		public WDChaine(DateTime val)
		{
			this.setValeur(val);
		}
		public WDChaine(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDChaine(string val)
		{
			this.setValeur(val);
		}
		public WDChaine([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDChaine(double val)
		{
			this.setValeur(val);
		}
		public WDChaine(Int64 val)
		{
			this.setValeur(val);
		}
		public WDChaine(int val)
		{
			this.setValeur(val);
		}

		public override WDObjet pclGetClone()
		{
			return new WDChaine(this);
		}

		public override ushort eGetTypeWL()
		{
			return 19;
		}

		/// <summary>
		/// A plain string is compared by content with getString; any other object must have exactly
		/// the same runtime class, not just derive from WDObjet, before the native equality is
		/// used.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object pclObject)
		{
			if (pclObject == null)
			{
				return false;
			}
			System.Type pclType = pclObject.GetType();
			// Checked first so that comparing with a .NET string never goes through the native
			// comparison.
			if (pclType == typeof(string))
			{
				return ((string)pclObject).Equals(getString());
			}
			else if (this.GetType() != pclType)
			{
				return false;
			}

			// Reached only when the runtime classes match, so the cast to WDObjet always succeeds.
			return opEgal((WDObjet)pclObject);
		}

		public static explicit operator WDChaine(string Val) { return new WDChaine(Val); }
		public static explicit operator string(WDChaine pclObj) { return pclObj.getString(); }

	}
	/// <summary>
	/// Real value, type code 12; with no Int64 constructor, a long argument binds to the double
	/// overload by C# implicit conversion.
	/// </summary>
	public class WDReel : WDValue
	{
		public WDReel(DateTime val)
		{
			this.setValeur(val);
		}
		public WDReel(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDReel(string val)
		{
			this.setValeur(val);
		}
		public WDReel([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDReel(double val)
		{
			this.setValeur(val);
		}
		public WDReel(int val)
		{
			this.setValeur(val);
		}
		public WDReel()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDReel(this);
		}

		public override ushort eGetTypeWL()
		{
			return 12;
		}

		public static explicit operator WDReel(double Val) { return new WDReel(Val); }
		public static explicit operator double(WDReel pclObj) { return pclObj.getDouble(); }

	}
	/// <summary>
	/// Boolean value, type code 1; the parameterless constructor sets it through the int setter
	/// with 0.
	/// </summary>
	public class WDBooleen : WDValue
	{
		public WDBooleen(DateTime val)
		{
			this.setValeur(val);
		}
		public WDBooleen(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDBooleen(string val)
		{
			this.setValeur(val);
		}
		public WDBooleen([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDBooleen(double val)
		{
			this.setValeur(val);
		}
		public WDBooleen(Int64 val)
		{
			this.setValeur(val);
		}
		public WDBooleen(int val)
		{
			this.setValeur(val);
		}
		public WDBooleen()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDBooleen(this);
		}

		public override ushort eGetTypeWL()
		{
			return 1;
		}

		public static explicit operator WDBooleen([MarshalAs(UnmanagedType.U1)]bool Val) { return new WDBooleen(Val); }
		/// <summary>
		/// Reads the value back through getBoolean; a null operand throws NullReferenceException.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static explicit operator bool(WDBooleen pclObj) { return pclObj.getBoolean(); }

	}
	/// <summary>
	/// Date value, type code 24, the code for which setValeur(DateTime) keeps only year, month and
	/// day.
	/// </summary>
	public class WDDate : WDValue
	{
		public WDDate(DateTime val)
		{
			this.setValeur(val);
		}
		public WDDate(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDDate(string val)
		{
			this.setValeur(val);
		}
		public WDDate([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDDate(double val)
		{
			this.setValeur(val);
		}
		public WDDate(Int64 val)
		{
			this.setValeur(val);
		}
		public WDDate(int val)
		{
			this.setValeur(val);
		}
		public WDDate()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDDate(this);
		}

		public override ushort eGetTypeWL()
		{
			return 24;
		}

	}
	/// <summary>
	/// Date-and-time value, type code 26, which takes the default 17-digit format in
	/// setValeur(DateTime).
	/// </summary>
	public class WDDateHeure : WDValue
	{
		public WDDateHeure(DateTime val)
		{
			this.setValeur(val);
		}
		public WDDateHeure(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDDateHeure(string val)
		{
			this.setValeur(val);
		}
		public WDDateHeure([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDDateHeure(double val)
		{
			this.setValeur(val);
		}
		public WDDateHeure(Int64 val)
		{
			this.setValeur(val);
		}
		public WDDateHeure(int val)
		{
			this.setValeur(val);
		}
		public WDDateHeure()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDDateHeure(this);
		}

		public override ushort eGetTypeWL()
		{
			return 26;
		}

	}
	/// <summary>
	/// Time value, type code 25, for which setValeur(DateTime) keeps only hours and minutes.
	/// </summary>
	public class WDHeure : WDValue
	{
		public WDHeure(DateTime val)
		{
			this.setValeur(val);
		}
		public WDHeure(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDHeure(string val)
		{
			this.setValeur(val);
		}
		public WDHeure([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDHeure(double val)
		{
			this.setValeur(val);
		}
		public WDHeure(Int64 val)
		{
			this.setValeur(val);
		}
		public WDHeure(int val)
		{
			this.setValeur(val);
		}
		public WDHeure()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDHeure(this);
		}

		public override ushort eGetTypeWL()
		{
			return 25;
		}

	}
	/// <summary>
	/// Monetary value, type code 10; a DateTime given to it falls into the default 17-digit format
	/// like any code other than 24 and 25.
	/// </summary>
	public class WDMonetaire : WDValue
	{
		public WDMonetaire(DateTime val)
		{
			this.setValeur(val);
		}
		public WDMonetaire(WDObjet val)
		{
			this.setValeur(val);
		}
		public WDMonetaire(string val)
		{
			this.setValeur(val);
		}
		public WDMonetaire([MarshalAs(UnmanagedType.U1)]bool val)
		{
			this.setValeur(val);
		}
		public WDMonetaire(double val)
		{
			this.setValeur(val);
		}
		public WDMonetaire(Int64 val)
		{
			this.setValeur(val);
		}
		public WDMonetaire(int val)
		{
			this.setValeur(val);
		}
		public WDMonetaire()
		{
			this.setValeur(0);
		}

		public override WDObjet pclGetClone()
		{
			return new WDMonetaire(this);
		}

		public override ushort eGetTypeWL()
		{
			return 10;
		}

	}
	public class WDAPINet
	{
		public static void erreurGeneration(string sMessageErreur)
		{
			// The dialog blocks until the user answers, and the question about continuing is
			// appended on a new line after the given message.
			DialogResult bResult = System.Windows.Forms.MessageBox.Show(sMessageErreur + "\r\nVoulez-vous continuer ?", "Erreur de génération", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

			// Choosing No ends the whole process at once with exit code -1; choosing Yes returns
			// to the caller, which goes on as if nothing had happened.
			if (bResult == DialogResult.No)
				System.Environment.Exit(-1);
		}
	}
}
