namespace TalleRa.Functions
{
    /// <summary>
    /// Matrix fuer ICholeskyDecomposition (keine Member werden aufgerufen)
    /// </summary>
    public interface IMatrix
    {
    }
}
