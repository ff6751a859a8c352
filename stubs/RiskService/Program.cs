// Заглушка веб-сервиса рисковых событий, к которому обращается клиент Valdeto.Selrazo.
// Обслуживает одного пользователя с правами из data.json без проверки сертификата;
// события хранятся в памяти и после перезапуска снова берутся из data.json.
using System.Security.Cryptography;
using System.Text.Json;

var app = WebApplication.CreateBuilder(args).Build();

var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
                                            new JsonSerializerOptions(JsonSerializerDefaults.Web))!;

#region Права и классификатор

app.MapGet("/api/Rights", () => new { State = 1, data.Rights.View, data.Rights.Add, data.Rights.Edit, data.Rights.Delete });

app.MapGet("/api/VocRisk", () => new { State = 1, data.ListVocRiskKind, data.ListVocRiskKindSub, data.ListVocRisk });

#endregion

#region Отчет

app.MapPost("/api/Risk", (RiskGetRequest request) =>
{
    if (request.Quarter < 1 || request.Quarter > 4)
    {
        return Refuse("Неверно указан квартал");
    }

    var period = data.Periods.FirstOrDefault(x => x.Year == request.Year && x.Quarter == request.Quarter);

    if (period == null)
    {
        return Refuse("Нет показателей за указанный период");
    }

    var from = new DateTime(request.Year, request.Quarter * 3 - 2, 1);
    var to = from.AddMonths(3);

    lock (data.Events)
    {
        var list = data.Events.Where(x => request.RiskView == 0 || x.Own)
                              .Select(x => new { Event = x, Date = request.RiskDate == 0 ? x.DateRisk : x.DateDetect })
                              .Where(x => x.Date >= from && x.Date < to)
                              .Join(data.ListVocRisk, x => x.Event.VocRiskId, x => x.VocRiskId, (e, risk) => risk)
                              .GroupBy(x => x)
                              .OrderBy(x => x.Key.VocRiskKindId).ThenBy(x => x.Key.VocRiskKindSubId).ThenBy(x => x.Key.VocRiskId)
                              .Select(x => new { x.Key.VocRiskId, Count = x.Count() })
                              .ToList();

        return Results.Json(new
        {
            State = 1,
            List = list,
            period.StatReg,
            period.StatDepo,
            period.StatSpecdep,
            period.StatRegSelf,
            period.StatDepoSelf,
            period.StatSpecdepSelf
        });
    }
});

#endregion

#region Добавление, поиск, изменение и удаление

app.MapPost("/api/RiskAdd", (RiskEvent request) =>
{
    var error = Check(request);

    if (error != null)
    {
        return Refuse(error);
    }

    lock (data.Events)
    {
        request.Id = (data.Events.Select(x => int.Parse(x.Id)).DefaultIfEmpty().Max() + 1).ToString();
        request.Hash = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        request.Own = true;
        data.Events.Add(request);

        return Results.Json(new { State = 1, request.Id, request.Hash });
    }
});

app.MapPost("/api/RiskFind", (RiskEvent request) =>
{
    lock (data.Events)
    {
        var item = Find(request);

        return item == null
            ? Refuse("Рисковое событие не найдено")
            : Results.Json(new { State = 1, item.VocRiskId, item.DateRisk, item.DateDetect });
    }
});

app.MapPost("/api/RiskEdit", (RiskEvent request) =>
{
    var error = Check(request);

    if (error != null)
    {
        return Refuse(error);
    }

    lock (data.Events)
    {
        var item = Find(request);

        if (item == null)
        {
            return Refuse("Рисковое событие не найдено");
        }

        item.VocRiskId = request.VocRiskId;
        item.DateRisk = request.DateRisk;
        item.DateDetect = request.DateDetect;

        return Results.Json(new { State = 1, item.Id, item.Hash });
    }
});

app.MapPost("/api/RiskDelete", (RiskEvent request) =>
{
    lock (data.Events)
    {
        var item = Find(request);

        if (item == null)
        {
            return Refuse("Рисковое событие не найдено");
        }

        data.Events.Remove(item);

        return Results.Json(new { State = 1 });
    }
});

#endregion

app.Run();

/// <summary>
/// Отказ: State 0 и текст ошибки
/// </summary>
IResult Refuse(string error)
{
    return Results.Json(new { State = 0, Error = error });
}

/// <summary>
/// Собственное событие пользователя с теми же ID и HASH
/// </summary>
RiskEvent? Find(RiskEvent request)
{
    return data.Events.FirstOrDefault(x => x.Own && x.Id == request.Id && x.Hash == request.Hash);
}

/// <summary>
/// Проверка риска и дат при добавлении и изменении
/// </summary>
string? Check(RiskEvent request)
{
    if (!data.ListVocRisk.Any(x => x.VocRiskId == request.VocRiskId))
    {
        return "Не найден риск классификатора";
    }

    if (request.DateRisk.Date > DateTime.Today || request.DateDetect.Date > DateTime.Today)
    {
        return "Дата не может быть позже текущей";
    }

    if (request.DateRisk > request.DateDetect)
    {
        return "Дата совершения позже даты выявления";
    }

    return null;
}

#region Данные

/// <summary>
/// Содержимое data.json
/// </summary>
class Data
{
    public Rights Rights { get; set; } = new();
    public List<JsonElement> ListVocRiskKind { get; set; } = new();
    public List<JsonElement> ListVocRiskKindSub { get; set; } = new();
    public List<VocRisk> ListVocRisk { get; set; } = new();
    public List<Period> Periods { get; set; } = new();
    public List<RiskEvent> Events { get; set; } = new();
}

/// <summary>
/// Права пользователя
/// </summary>
class Rights
{
    public bool View { get; set; }
    public bool Add { get; set; }
    public bool Edit { get; set; }
    public bool Delete { get; set; }
}

/// <summary>
/// Риск классификатора
/// </summary>
class VocRisk
{
    public int VocRiskId { get; set; }
    public int VocRiskKindId { get; set; }
    public int VocRiskKindSubId { get; set; }
    public string Name { get; set; } = "";
}

/// <summary>
/// Показатели за квартал; блок отсутствует, если нет такой лицензии
/// </summary>
class Period
{
    public int Year { get; set; }
    public int Quarter { get; set; }
    public JsonElement? StatReg { get; set; }
    public JsonElement? StatDepo { get; set; }
    public JsonElement? StatSpecdep { get; set; }
    public JsonElement? StatRegSelf { get; set; }
    public JsonElement? StatDepoSelf { get; set; }
    public JsonElement? StatSpecdepSelf { get; set; }
}

/// <summary>
/// Рисковое событие; Own - событие самого пользователя, остальные - других организаций
/// </summary>
class RiskEvent
{
    public string Id { get; set; } = "";
    public string Hash { get; set; } = "";
    public int VocRiskId { get; set; }
    public DateTime DateRisk { get; set; }
    public DateTime DateDetect { get; set; }
    public bool Own { get; set; }
}

/// <summary>
/// Запрос отчета: RiskDate 0 - по дате совершения, 1 - по дате выявления; RiskView 0 - все, 1 - собственные
/// </summary>
record RiskGetRequest(int Quarter, int Year, int RiskDate, int RiskView);

#endregion
