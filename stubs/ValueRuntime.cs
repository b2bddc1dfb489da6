// Stand-in for the WL value runtime (outside code that can't be had here): CAny and the engine
// calls that WDValue makes to set, read, convert, compute and compare values, and errMan.
// A small working replacement written from WDValue's calls: it converts, computes and compares
// for real, with .NET's own conversions under the invariant culture.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// A WL value: its type code and the value, held through a GCHandle value as the project's slots
/// hold theirs, as the .NET type that Module1.ToSystemType gives for the code.
/// </summary>
public struct CAny
{
    internal long m_hValeur;
    internal ushort m_eType;
}

/// <summary>
/// A WL error: the code and the two numbers that go with it.
/// </summary>
public class CErreurWL : Exception
{
    public CErreurWL(int nCode, int nParam1, int nParam2) : base(nCode.ToString(CultureInfo.InvariantCulture))
    {
        m_nCode = nCode;
        m_nParam1 = nParam1;
        m_nParam2 = nParam2;
    }

    public readonly int m_nCode;
    public readonly int m_nParam1;
    public readonly int m_nParam2;
}

internal static class errMan
{
    internal static void LeveErreurWL(int nCode, int nParam1, int nParam2)
    {
        throw new CErreurWL(nCode, nParam1, nParam2);
    }
}

internal partial class Module1
{
    /// <summary>
    /// Raises the WL error of that code.
    /// </summary>
    internal static void ThrowWLError(int nCode)
    {
        errMan.LeveErreurWL(nCode, 0, 0);
    }

    internal static unsafe CAny* ConstructAny(CAny* pclAny)
    {
        *pclAny = default(CAny);
        return pclAny;
    }
}

internal static unsafe class variable
{
    // The stand-in's own error codes.
    internal const int ERREUR_CONVERSION = 1;
    internal const int ERREUR_DIVISION_PAR_ZERO = 2;

    private static readonly DateTime s_dtOrigine = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    internal static object Valeur(CAny* pclAny)
    {
        return pclAny->m_hValeur == 0 ? null : GCHandle.FromIntPtr(new IntPtr(pclAny->m_hValeur)).Target;
    }

    /// <summary>
    /// Fills the any with a .NET value under the type code given.
    /// </summary>
    internal static void Affecte(CAny* pclAny, object pValeur, ushort eType)
    {
        if (pclAny->m_hValeur == 0)
        {
            pclAny->m_hValeur = GCHandle.ToIntPtr(GCHandle.Alloc(pValeur)).ToInt64();
        }
        else
        {
            GCHandle hValeur = GCHandle.FromIntPtr(new IntPtr(pclAny->m_hValeur));
            hValeur.Target = pValeur;
        }
        pclAny->m_eType = eType;
    }

    internal static void CopieCVersAnyWL(CAny* pclAny, sbyte* pszChaine)
    {
        Affecte(pclAny, Module1.ReadAnsiString(pszChaine), 19);
    }

    internal static void CopieDoubleVersAnyWL(CAny* pclAny, double dValeur) { Affecte(pclAny, dValeur, 12); }

    internal static void CopieBooleenVersAnyWL(CAny* pclAny, int bValeur) { Affecte(pclAny, bValeur != 0, 1); }

    internal static void CopieEntier64VersAnyWL(CAny* pclAny, long nValeur) { Affecte(pclAny, nValeur, 9); }

    internal static void CopieEntier32VersAnyWL(CAny* pclAny, int nValeur) { Affecte(pclAny, nValeur, 8); }

    internal static int GetAdrObjAnyWL(CAny* pclAny) { return (int)(long)pclAny; }

    /// <summary>
    /// Reads the value converted to the type eType; returns the error code, 0 on success.
    /// </summary>
    internal static int LitAnyWL(CAny* pclAny, ushort eType, out object pValeur)
    {
        return Convertit(Valeur(pclAny), pclAny->m_eType, eType, out pValeur);
    }

    /// <summary>
    /// Reads both values converted to the type eType; returns the first error code, 0 on success.
    /// </summary>
    internal static int LitAnyWL(CAny* pclAny1, CAny* pclAny2, ushort eType, out object pValeur1, out object pValeur2)
    {
        pValeur2 = null;
        int nCodeErreur = LitAnyWL(pclAny1, eType, out pValeur1);
        return nCodeErreur != 0 ? nCodeErreur : LitAnyWL(pclAny2, eType, out pValeur2);
    }

    private static string FormatDate(ushort eType)
    {
        return eType == 24 ? "yyyyMMdd" : eType == 25 ? "HHmm" : "yyyyMMddHHmmssfff";
    }

    /// <summary>
    /// Converts a value of the type eSource to the .NET type of eCible; returns the error code.
    /// </summary>
    internal static int Convertit(object pValeur, ushort eSource, ushort eCible, out object pResultat)
    {
        pResultat = null;
        Type pType = Module1.ToSystemType(eCible);
        try
        {
            if (pType == typeof(object))
            {
                pResultat = pValeur;
            }
            else if (pType == typeof(string))
            {
                pResultat = pValeur is DateTime ? ((DateTime)pValeur).ToString(FormatDate(eSource), CultureInfo.InvariantCulture)
                    : pValeur is bool ? ((bool)pValeur ? "1" : "0")
                    : Convert.ToString(pValeur, CultureInfo.InvariantCulture);
            }
            else if (pType == typeof(DateTime) && pValeur is string)
            {
                pResultat = DateTime.ParseExact((string)pValeur, FormatDate(eCible), CultureInfo.InvariantCulture);
            }
            else if (pType == typeof(DateTime) && pValeur is DateTime)
            {
                pResultat = pValeur;
            }
            else
            {
                double dNombre;
                if (!EnNombre(pValeur, out dNombre))
                {
                    return ERREUR_CONVERSION;
                }
                pResultat = pType == typeof(DateTime) ? s_dtOrigine.AddMilliseconds(dNombre)
                    : pType == typeof(bool) ? dNombre != 0
                    : Convert.ChangeType(pType == typeof(double) || pType == typeof(float) ? dNombre : Math.Truncate(dNombre), pType, CultureInfo.InvariantCulture);
            }
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
        {
            return ERREUR_CONVERSION;
        }
        if (eCible == 24)
        {
            pResultat = ((DateTime)pResultat).Date;
        }
        else if (eCible == 25)
        {
            // A time keeps only its time of day.
            pResultat = s_dtOrigine.Add(((DateTime)pResultat).TimeOfDay);
        }
        return 0;
    }

    /// <summary>
    /// The value as a number: text is read under the invariant culture, a boolean is 1 or 0, and a
    /// date is its milliseconds from 1970-01-01 00:00 UTC.
    /// </summary>
    internal static bool EnNombre(object pValeur, out double dNombre)
    {
        dNombre = 0;
        if (pValeur is string)
        {
            return double.TryParse((string)pValeur, NumberStyles.Float, CultureInfo.InvariantCulture, out dNombre);
        }
        if (pValeur is bool)
        {
            dNombre = (bool)pValeur ? 1 : 0;
        }
        else if (pValeur is DateTime)
        {
            dNombre = ((DateTime)pValeur - s_dtOrigine).TotalMilliseconds;
        }
        else if (pValeur is IConvertible)
        {
            dNombre = Convert.ToDouble(pValeur, CultureInfo.InvariantCulture);
        }
        else
        {
            return false;
        }
        return true;
    }
}

internal static unsafe class initialisation
{
    internal static void CopieAnyVersAnyWL(CAny* pclDestination, CAny* pclSource)
    {
        variable.Affecte(pclDestination, variable.Valeur(pclSource), pclSource->m_eType);
    }

    /// <summary>
    /// Converts the held value to the type eType; on failure the any is left as it was.
    /// </summary>
    internal static int LibereAnyWL(CAny* pclAny, ushort eType)
    {
        object pValeur;
        int nCodeErreur = variable.LitAnyWL(pclAny, eType, out pValeur);
        if (nCodeErreur == 0)
        {
            variable.Affecte(pclAny, pValeur, eType);
        }
        return nCodeErreur;
    }

    internal static int WLPAutoIncVersAny(CAny* pclAny) { return operster.nCalcule(pclAny, pclAny, pclAny, (a, b) => a + 1); }

    internal static int WLPAutoDecVersAny(CAny* pclAny) { return operster.nCalcule(pclAny, pclAny, pclAny, (a, b) => a - 1); }
}

internal static unsafe class operster
{
    // The comparison rules of nCompare.
    internal const int COMPARE_ORDRE = 0;
    internal const int COMPARE_COMMENCE_PAR = 1;
    internal const int COMPARE_SOUPLE = 2;
    internal const int COMPARE_TRES_SOUPLE = 3;

    internal static int nAjoute(CAny* pclVal1, CAny* pclVal2, CAny* pclResultat)
    {
        if (Module1.ToSystemType(pclVal1->m_eType) == typeof(string))
        {
            object sTexte1, sTexte2;
            int nCodeErreur = variable.LitAnyWL(pclVal1, pclVal2, 19, out sTexte1, out sTexte2);
            return nCodeErreur != 0 ? nCodeErreur : nRange(pclResultat, (string)sTexte1 + (string)sTexte2, 19);
        }
        return nCalcule(pclVal1, pclVal2, pclResultat, (a, b) => a + b);
    }

    internal static int nSoustrait(CAny* pclVal1, CAny* pclVal2, CAny* pclResultat) { return nCalcule(pclVal1, pclVal2, pclResultat, (a, b) => a - b); }

    internal static int nMultiplie(CAny* pclVal1, CAny* pclVal2, CAny* pclResultat) { return nCalcule(pclVal1, pclVal2, pclResultat, (a, b) => a * b); }

    internal static int nDivise(CAny* pclVal1, CAny* pclVal2, CAny* pclResultat) { return nCalcule(pclVal1, pclVal2, pclResultat, (a, b) => a / b, true); }

    internal static int nModulo(CAny* pclVal1, CAny* pclVal2, CAny* pclResultat) { return nCalcule(pclVal1, pclVal2, pclResultat, (a, b) => a % b, true); }

    internal static int nNegatif(CAny* pclSource, CAny* pclResultat) { return nCalcule(pclSource, pclSource, pclResultat, (a, b) => -a); }

    /// <summary>
    /// Computes on the two values as numbers and stores the result under the result's own type.
    /// </summary>
    internal static int nCalcule(CAny* pclVal1, CAny* pclVal2, CAny* pclResultat, Func<double, double, double> fOperation, bool bDiviseur = false)
    {
        double dVal1, dVal2;
        if (!variable.EnNombre(variable.Valeur(pclVal1), out dVal1) || !variable.EnNombre(variable.Valeur(pclVal2), out dVal2))
        {
            return variable.ERREUR_CONVERSION;
        }
        if (bDiviseur && dVal2 == 0)
        {
            return variable.ERREUR_DIVISION_PAR_ZERO;
        }
        return nRange(pclResultat, fOperation(dVal1, dVal2), 12);
    }

    private static int nRange(CAny* pclResultat, object pValeur, ushort eType)
    {
        object pConverti;
        int nCodeErreur = variable.Convertit(pValeur, eType, pclResultat->m_eType, out pConverti);
        if (nCodeErreur == 0)
        {
            variable.Affecte(pclResultat, pConverti, pclResultat->m_eType);
        }
        return nCodeErreur;
    }

    /// <summary>
    /// Compares the first value with the second under a rule: COMPARE_ORDRE converts the second to
    /// the first's type and gives the sign of their order (text ordinally); the other rules compare
    /// the texts and give 0 when they match.
    /// </summary>
    internal static int nCompare(CAny* pclVal1, CAny* pclVal2, int eRegle, int* pnResultat)
    {
        ushort eType = eRegle == COMPARE_ORDRE ? pclVal1->m_eType : (ushort)19;
        object pVal1, pVal2;
        int nCodeErreur = variable.LitAnyWL(pclVal1, pclVal2, eType, out pVal1, out pVal2);
        if (nCodeErreur == 0)
        {
            *pnResultat = nCompare(pVal1, pVal2, eRegle);
        }
        return nCodeErreur;
    }

    private static int nCompare(object pVal1, object pVal2, int eRegle)
    {
        string sTexte1 = pVal1 as string, sTexte2 = pVal2 as string;
        switch (eRegle)
        {
            case COMPARE_COMMENCE_PAR:
                return sTexte1.StartsWith(sTexte2, StringComparison.Ordinal) ? 0 : 1;
            case COMPARE_SOUPLE:
                return string.Compare(sTexte1.Trim(), sTexte2.Trim(), StringComparison.OrdinalIgnoreCase);
            case COMPARE_TRES_SOUPLE:
                return string.Compare(new string(sTexte1.Where(c => !char.IsWhiteSpace(c) && !char.IsPunctuation(c)).ToArray()),
                    new string(sTexte2.Where(c => !char.IsWhiteSpace(c) && !char.IsPunctuation(c)).ToArray()), StringComparison.OrdinalIgnoreCase);
            default:
                return sTexte1 != null ? string.CompareOrdinal(sTexte1, sTexte2) : ((IComparable)pVal1).CompareTo(pVal2);
        }
    }
}
