// A replacement for the maker's framework (GALREVAN.Framework.BackgroundProcesses.ImportExport), written from
// its callers: a paged export to a JSON file encrypted with AES-GCM (nonce, tag, cipher), and its read-back.
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.Common.Constants;
using Microsoft.Extensions.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GALREVAN.Framework.BackgroundProcesses.ImportExport
{
    public abstract class BaseImportExportService
    {
        private const int NonceSize = 12;
        private const int TagSize = 16;

        private readonly TokenProviderSettings _tokenProviderSettings;
        private readonly int _pageSize;

        protected BaseImportExportService(TokenProviderSettings tokenProviderSettings, IConfiguration? configuration = null)
        {
            _tokenProviderSettings = tokenProviderSettings;
            _pageSize = int.TryParse(configuration?[ImportExportConstants.PageSizeConfigKey], out var pageSize)
                ? pageSize : ImportExportConstants.DefaultPageSize;
        }

        protected abstract void LogExportProgress<T>(int currentPage);

        protected async Task HandleExportJsonFile<T, TQuery>(Guid applicationId, string rootPath, string filename, TQuery queryModel,
            Func<Guid, TQuery, Task<IEnumerable<T>>> getPage) where TQuery : BaseQueryModel
        {
            var rows = new List<T>();
            queryModel.PageSize = _pageSize;
            for (queryModel.CurrentPage = 1; ; queryModel.CurrentPage++)
            {
                var page = (await getPage(applicationId, queryModel)).ToList();
                LogExportProgress<T>(queryModel.CurrentPage);
                rows.AddRange(page);
                if (page.Count < _pageSize)
                {
                    break;
                }
            }

            var plain = JsonSerializer.SerializeToUtf8Bytes(rows);
            var nonce = RandomNumberGenerator.GetBytes(NonceSize);
            var tag = new byte[TagSize];
            var cipher = new byte[plain.Length];
            using (var aes = new AesGcm(Key(), TagSize))
            {
                aes.Encrypt(nonce, plain, cipher, tag);
            }

            Directory.CreateDirectory(rootPath);
            await File.WriteAllBytesAsync(Path.Combine(rootPath, filename), [.. nonce, .. tag, .. cipher]);
        }

        protected async Task<TData> HandleImportJsonFile<TData>(Guid applicationId, string filePath, bool isSave,
            Func<Guid, TData, ActorModel, Task<bool>>? save = null)
        {
            var file = await File.ReadAllBytesAsync(filePath);
            var plain = new byte[file.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(Key(), TagSize))
            {
                aes.Decrypt(file[..NonceSize], file[(NonceSize + TagSize)..], file[NonceSize..(NonceSize + TagSize)], plain);
            }

            var data = JsonSerializer.Deserialize<TData>(plain)!;
            if (isSave && save != null)
            {
                await save(applicationId, data, new ActorModel { Name = ImportExportConstants.FakeActorName });
            }

            return data;
        }

        private byte[] Key() => SHA256.HashData(Encoding.UTF8.GetBytes(_tokenProviderSettings.Secret));
    }
}
