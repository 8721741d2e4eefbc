/*
 * Contract for a Cholesky decomposition of an IMatrix, exposing a solver, two matrix checks and
 * its triangular factor.
 */
namespace TalleRa.Functions
{
    public interface ICholeskyDecomposition
    {
        IMatrix Solve(IMatrix rhs);
        bool IsPositiveDefinite { get; }
        bool IsSymmetric { get; }
        IMatrix LeftTriangularFactor { get; }
    }
}
