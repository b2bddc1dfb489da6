using System.Runtime.InteropServices;

namespace WL {

/// <summary>
/// Class that represents WLanguage object on .NET
/// </summary>
/// <remarks>WDObjet is the class for all the object types <br/>Is also the base object for the WD variant class <em>WDVariant</em></remarks>
public class WDObjet
{

    /// <summary>
    /// Returns the type in the wltype namespace
    /// </summary>
    /// <returns>For example the int type is 4 (wlType.WD_TYPE_INT)</returns>
    /// <seealso cref="WL.eWDLType"/>
    public virtual ushort eGetTypeWL()
    {
        // The base reports the variant code. A subclass wrapping a concrete type must override
        // this to report its own code.
        return 37; // WD_TYPE_VARIANT
    }

    /// <summary>
    /// Duplicate an object, creates a new object with a different address but with the same value
    /// </summary>
    /// <returns></returns>
    public virtual WDObjet pclGetClone()
    {
        // Every unsupported operation in this class calls Module1.ThrowWLError with the same code,
        // 200019, then returns a neutral value: null, 0 or false. If ThrowWLError returns normally,
        // callers receive that value, so a null clone must be checked.
        Module1.ThrowWLError(200019);
        return null;
    }


    /// <summary>
    /// Compares values
    /// </summary>
    /// <param name="pclObject">The object to compare to</param>
    /// <returns>True value when equal</returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public override bool Equals(object pclObject)
    {
        // Runtime types must match exactly. Two different subclasses never compare equal even when
        // they hold the same value, which keeps the relation symmetric.
        if (pclObject == null || GetType() != pclObject.GetType())
            return false;

        // The result depends entirely on the subclass's opEgal(WDObjet). Overriding only the int,
        // string or other overloads leaves Equals on the unsupported path.
        return opEgal((WDObjet)pclObject);
    }

    /// <summary>
    /// Returns the value of the object in a string format
    /// </summary>
    /// <returns>A string representation of the object value</returns>
    public override string ToString()
    {
        // On a type without a getString override, this returns whatever the base getString
        // returns, which is null.
        return getString();
    }

    /// <summary>
    /// Set the object with a date value (setString)
    /// </summary>
    /// <param name="i">The date value</param>
    public virtual void setValeur(int i)
    {
        // Each setValeur overload is a separate virtual, so overriding one leaves the others
        // unsupported. C# chooses by static argument type: a byte or short argument binds here,
        // not to the long overload.
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Set object value (setString)
    /// </summary>
    /// <param name="i">The date and time value</param>
    public virtual void setValeur(System.DateTime i)
    {
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Set the object with a UTF-8 buffer value
    /// </summary>
    /// <param name="i">The buffer value</param>
    public virtual unsafe void setValeur(sbyte* i)
    {
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Set the object with a real value
    /// </summary>
    /// <param name="i">The value</param>
    public virtual void setValeur(double i)
    {
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Set the object with a boolean value
    /// </summary>
    /// <param name="i">The value</param>
    public virtual void setValeur([MarshalAs(UnmanagedType.U1)] bool i)
    {
        // MarshalAs U1 only matters to native callers, which see the bool as a single byte.
        // Managed callers are unaffected.
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Set the object with a string value
    /// </summary>
    /// <param name="i">The value</param>
    public virtual void setValeur(string i)
    {
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Set the object with a millisecond tick value
    /// </summary>
    /// <remarks>is considered to start from Jannuary 1 1970 GMT, this as the UNIX functions
    /// getttimeofday, clokd_gettime, times and time</remarks>
    /// <param name="i">The number of milliseconds from January 1, 1970 00:00:00.000 UTC, same as <em>wl_gettimeofday</em></param>
    public virtual void setValeur(long i)
    {
        // The value is milliseconds since 1970-01-01 00:00:00 UTC; for example, 1000 means
        // 00:00:01 that day. A plain literal such as 5 binds to setValeur(int), so pass 5L to
        // reach this overload.
        Module1.ThrowWLError(200019);
    }
    /// <summary>
    /// Set the object with an integer value
    /// </summary>
    /// <param name="i">The value</param>
    public virtual void setValeur(WDObjet i)
    {
        Module1.ThrowWLError(200019);
    }

    /// <summary>
    /// Gets the value of the object in a string representation
    /// </summary>
    /// <returns></returns>
    public virtual string getString()
    {
        Module1.ThrowWLError(200019);
        return null;
    }


    /// <summary>
    /// Get the integer representation of the object
    /// </summary>
    /// <returns></returns>
    public virtual int getInt()
    {
        // The neutral results 0, 0L, 0.0 and false look the same as real zero or false values.
        // Callers cannot tell an unsupported read from a genuine one by the result alone.
        Module1.ThrowWLError(200019);
        return 0;
    }

    /// <summary>
    /// Get the long representation of the object
    /// </summary>
    /// <returns></returns>

    public virtual long getLong()
    {
        Module1.ThrowWLError(200019);
        return 0;
    }

    /// <summary>
    /// Get the real representation of the object
    /// </summary>
    /// <returns></returns>   
    public virtual double getDouble()
    {
        Module1.ThrowWLError(200019);
        return 0;
    }

    /// <summary>
    /// Get the boolean representation of the object
    /// </summary>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool getBoolean()
    {
        Module1.ThrowWLError(200019);
        return false;
    }


    /// <summary>
    /// String + operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public virtual WDObjet opPlus(string i)
    {
        // Each arithmetic family (opPlus, opMoins, opMult, opDiv, opMod) has six overloads that
        // return null in the base. A chain like a.opPlus(1).opMult(2) throws
        // NullReferenceException when the first call is not overridden.
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// The literal's type selects the overload: 1 binds to int, 1L to long, 1.0 to double.
    /// </summary>
    public virtual WDObjet opPlus(int i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opPlus(double i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opPlus(long i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opPlus([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opPlus(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }
    public virtual WDObjet opMoins(string i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMoins(int i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMoins(double i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMoins(long i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMoins([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMoins(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// String * operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public virtual WDObjet opMult(string i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMult(int i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMult(double i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMult(long i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMult([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMult(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }
    public virtual WDObjet opDiv(int i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opDiv(string i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opDiv(double i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opDiv(long i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opDiv([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opDiv(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// String > operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSup(int i)
    {
        // Every comparison returns false in the base, so opSup and opInfEgal can both be false for
        // the same operand. Deriving one comparison by negating another is only valid once a
        // subclass overrides both.
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSup(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSup(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSup(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSup([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSup(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    /// <summary>
    /// String >= operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSupEgal(int i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSupEgal(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSupEgal(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSupEgal(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSupEgal([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opSupEgal(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    /// <summary>
    /// String < operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInf(int i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInf(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInf(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInf(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInf([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInf(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    /// <summary>
    /// String <= operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInfEgal(int i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInfEgal(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInfEgal(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInfEgal(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInfEgal([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opInfEgal(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    /// <summary>
    /// String = operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgal(int i)
    {
        // Equals calls only the WDObjet overload of opEgal. The other opEgal overloads do not
        // affect Equals.
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgal(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgal(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgal(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgal([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgal(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    /// <summary>
    /// String <>
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opDiff(int i)
    {
        // With the base bodies, opEgal and opDiff are both false, so neither can stand in for the
        // negation of the other.
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opDiff(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opDiff(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opDiff(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opDiff([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opDiff(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    /// <summary>
    /// String ++ operator
    /// </summary>
    /// <returns></returns>
    public virtual WDObjet opInc()
    {
        // opInc, opDec and opMoinsUnaire take no operand and return null in the base. Callers must
        // check the result before using it.
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// String -- operaor
    /// </summary>
    /// <returns></returns>
    public virtual WDObjet opDec()
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// String - unary operator
    /// </summary>
    /// <returns></returns>
    public virtual WDObjet opMoinsUnaire()
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// String % operator
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    public virtual WDObjet opMod(string i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMod(int i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMod(double i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMod(long i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMod([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    public virtual WDObjet opMod(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return null;
    }

    /// <summary>
    /// opCommencePar, opEgalSouple and opEgalTresSouple follow the same six-overload pattern and
    /// all return false until a subclass overrides them.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opCommencePar(int i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opCommencePar(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opCommencePar(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opCommencePar(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opCommencePar([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opCommencePar(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalSouple(int i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalSouple(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalSouple(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalSouple(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalSouple([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalSouple(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalTresSouple(int i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalTresSouple(string i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalTresSouple(double i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalTresSouple(long i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalTresSouple([MarshalAs(UnmanagedType.U1)] bool i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }

    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool opEgalTresSouple(WDObjet i)
    {
        Module1.ThrowWLError(200019);
        return false;
    }
    public virtual unsafe CAny* _pclGetInternalValue()
    {
        // The base returns a null CAny pointer, so any caller must check it before dereferencing.
        Module1.ThrowWLError(200019);
        return null;
    }
    /// <summary>
    /// WDObjet declares no fields; all value state lives in subclasses.
    /// </summary>
    public WDObjet()
    {
    }
}
}
