/// <summary>
/// Constructing it runs Module1.gInitModule; Dispose only suppresses finalization.
/// </summary>
internal class CModuleInit
{
    public CModuleInit()
    {
        Module1.gInitModule();
    }

    public void Dispose()
    {
        System.GC.SuppressFinalize(this);
    }
}
