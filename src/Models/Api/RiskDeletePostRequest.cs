namespace Valdeto.Selrazo.Models.Api
{
    /// <summary>
    /// Запрос на удаление рискового события
    /// </summary>
    public class RiskDeletePostRequest : ModelIdHash
    {
    }
}
