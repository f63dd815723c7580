using System.Threading.Tasks;

namespace PelvaNorExchange.PhotofinishSync
{
    /// <summary>
    /// Reads a photofinish result file into a model of its results.
    /// </summary>
    interface IPhotofinishParser
    {
        Task<PhotofinishBaseModel> Parse(string filename);
    }
}
