/*
 * Lets the user pick one certificate from the current user's personal store in the system
 * selection dialog. The store is opened read-only, filtered into a separate collection by private
 * key and validity as the flags ask, shown for single selection, and closed in a finally block
 * whether the dialog returns or throws.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Valdeto.Selrazo.Utilites
{
    /// <summary>
    /// Работа с сертификатами
    /// </summary>
    public static class TrustHelper
    {
        /// <summary>
        /// Выбор сертификата пользователем из личного хранилища
        /// </summary>
        /// <param name="message">Текст окна выбора</param>
        /// <param name="isPrivateKey">Только сертификаты с закрытым ключом</param>
        /// <param name="isValid">Только действующие сертификаты</param>
        /// <returns>Выбранный сертификат или null</returns>
        public static X509Certificate2 GetCertificateX509(string message, bool isPrivateKey, bool isValid)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly makes Open throw instead of creating a missing store; it runs
            // before the try, so a failed open never reaches Close.
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);

            try
            {
                X509Certificate2Collection collection = new X509Certificate2Collection();
                DateTime now = DateTime.Now;

                foreach (X509Certificate2 certificate in store.Certificates)
                {
                    // Validity uses local time and includes both ends; with both flags false every
                    // certificate is offered.
                    if ((!isPrivateKey || certificate.HasPrivateKey)
                        && (!isValid || (certificate.NotBefore <= now && now <= certificate.NotAfter)))
                    {
                        collection.Add(certificate);
                    }
                }

                X509Certificate2Collection selected = X509Certificate2UI.SelectFromCollection(collection, "Сертификат", message, X509SelectionFlag.SingleSelection);

                // A cancelled dialog gives an empty selection, so the method returns null.
                return selected.Count > 0 ? selected[0] : null;
            }
            finally
            {
                store.Close();
            }
        }
    }
}
