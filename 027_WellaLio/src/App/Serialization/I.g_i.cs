namespace App.Serialization
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(GenerationMode = global::System.Text.Json.Serialization.JsonSourceGenerationMode.Metadata)]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::App.Serialization.CashRegisterApiStatus))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::App.Serialization.GenerateNewTransactionIdOptions))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::App.Serialization.TransactionInfo))]
    [global::System.Text.Json.Serialization.JsonSerializableAttribute(typeof(global::App.Serialization.ResponseBody))]
    internal partial class ApiJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
