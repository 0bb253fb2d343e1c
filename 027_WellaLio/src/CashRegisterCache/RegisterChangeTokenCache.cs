#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio;
using App.ValidationRules;
using Assertions;
using ReceiptMapping;
using Utilities;

using Microsoft.Extensions.Primitives;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace CashRegisterCache;

/// <summary>
/// Токен зміни для даних що стосуються кожного фіскального касового апарату.
/// </summary>
internal sealed class RegisterChangeTokenCache : IRegisterChangeTokenSource, IDisposable
{
    /// <summary>
    /// Реалізація токена зміни для даних фіскального касового апарату.
    /// </summary>
    private sealed class RegisterChangeToken : IChangeToken
    {
        /// <summary>
        /// Зареєстровані зворотні виклики.
        /// </summary>
        private readonly IList<ChangeCallback> registeredCallbacks;

        /// <inheritdoc cref="IChangeToken.HasChanged"/>
        public bool HasChanged { get; private set; }

        /// <inheritdoc cref="IChangeToken.ActiveChangeCallbacks"/>
        public bool ActiveChangeCallbacks => true;

        /// <summary>
        /// Конструктор за замовчуванням.
        /// </summary>
        public RegisterChangeToken()
        {
            registeredCallbacks = new List<ChangeCallback>();
        }

        /// <summary>
        /// Метод реєстрації зворотніх викликів.
        /// </summary>
        /// <param name="callback">Делегат зворотнього виклику.</param>
        /// <param name="state">Стан.</param>
        /// <returns>Об'єкт видалення зареєстрованого зворотнього виклику.</returns>
        public IDisposable RegisterChangeCallback(Action<object?> callback, object? state)
        {
            ChangeCallback registeredCallback;

            lock (registeredCallbacks)
            {
                registeredCallbacks.Add(registeredCallback = new ChangeCallback(callback, state));
                // Disposing the returned object removes only this registration. After the token
                // has fired, the list is already empty and the removal does nothing.
                return new DisposableAction(() => this.RemoveCallback(registeredCallback));
            }
        }

        /// <summary>
        /// Метод видалення зареєстрованого зворотнього виклику.
        /// </summary>
        /// <param name="callback">Зворот нього виклику.</param>
        private void RemoveCallback(ChangeCallback callback)
        {
            lock (registeredCallbacks)
            {
                registeredCallbacks.Remove(callback);
            }
        }

        /// <summary>
        /// Метод підтвердження зміни токена.
        /// </summary>
        public void SignalChange()
        {
            // HasChanged is set before the callbacks run, so a second SignalChange on the same
            // token returns at once and every callback runs at most once.
            if (HasChanged)
            {
                return;
            }
            else
            {
                HasChanged = true;
            }

            callbacks();

            void callbacks()
            {
                lock (registeredCallbacks)
                {
                    // The list is copied first so that a callback that disposes its own
                    // registration can call RemoveCallback without breaking the loop. Monitor
                    // locks are re-entrant, so that nested lock on the same thread does not block.
                    foreach (var registeredCallback in registeredCallbacks.ToArray())
                    {
                        registeredCallback.Callback(registeredCallback.State);
                    }

                    // Once the callbacks have run, the list is emptied so the token no longer
                    // holds the delegates and their state.
                    registeredCallbacks.Clear();
                }
            }
        }

        /// <summary>
        /// Каласс що зберігає звоторний виклик.
        /// </summary>
        private sealed class ChangeCallback
        {
            /// <summary>
            /// Делегат зворотнього виклику.
            /// </summary>
            public Action<object?> Callback { get; }

            /// <summary>
            /// Стан.
            /// </summary>
            public object? State {  get; }

            /// <summary>
            /// Конструктор за замовчуванням.
            /// </summary>
            /// <param name="callback">Делегат зворотнього виклику.</param>
            /// <param name="state">Стан.</param>
            public ChangeCallback(Action<object?> callback, object? state)
            {
                // State may be null, but the callback may not.
                Callback = callback ?? throw new ArgumentNullException(nameof(callback));
                State = state;
            }
        }
    }

    /// <summary>
    /// Словник пов'язаний з змінами токена.
    /// </summary>
    private readonly Dictionary<NullableObject<ORPCode>, RegisterChangeToken> sources;

    /// <summary>
    /// Сховище записів.
    /// </summary>
    private readonly IRecordRepository recordRepository;

    /// <summary>
    /// Ознака того, що об'єкт уже очищено.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Конструктор з параметрами.
    /// </summary>
    /// <param name="recordRepository">Сховище записів.</param>
    public RegisterChangeTokenCache(IRecordRepository recordRepository)
    {
        this.recordRepository = recordRepository ?? throw new ArgumentNullException(nameof(recordRepository));
        this.sources = new Dictionary<NullableObject<ORPCode>, RegisterChangeToken>();

        ((ICertificateStore)this.recordRepository).CertificateChanged += new EventHandler<CertificateRecord>(this.RecordRepository_CertificateChanged);
        ((IIdentityRecordStore)this.recordRepository).IdentityChanged += new EventHandler<IdentityRecord>(this.RecordRepository_IdentityChanged);
        this.recordRepository.Connection.StateChanged += this.RecordRepository_ConnectionStateChanged;
    }

    /// <summary>
    /// Маркер зміни даних касового апарату.
    /// </summary>
    /// <param name="cashRegisterCode">Код касового апарату, якщо що стосуютсья конкретного фіскального касового апарату, у іншому випадку <see langword="null"/>.</param>
    /// <returns>Маркер зміни.</returns>
    public IChangeToken GetChangeToken(ORPCode? cashRegisterCode = null)
    {
        lock (this.sources)
        {
            // A null cashRegisterCode is a valid key through NullableObject. It selects the token
            // for data tied to no register. The same token is returned until it fires. After that
            // it is removed, and the next call creates a new one.
            if (!this.sources.TryGetValue(cashRegisterCode, out var source))
            {
                source = new RegisterChangeToken();
                this.sources.Add(cashRegisterCode, source);
            }

            return source;
        }
    }

    /// <summary>
    /// Метод події зміни стану підключення.
    /// </summary>
    /// <param name="sender">Відправник події.</param>
    /// <param name="e">Аргументи події.</param>
    private void RecordRepository_ConnectionStateChanged(object? sender, RecordRepositoryConnectionStateChange e)
    {
        // A change in the connection may change the data of any register, so all tokens fire.
        this.Change();
    }

    /// <summary>
    /// Метод події оновлення ідентифікаційного запису.
    /// </summary>
    /// <param name="sender">Відправник події.</param>
    /// <param name="e">Аргументи події.</param>
    private void RecordRepository_IdentityChanged(object? sender, IdentityRecord e)
    {
        // This register's token is signalled and removed first. Change then signals all remaining
        // tokens, so this token is not signalled twice.
        this.ChangeRemove(e.GetCashRegisterCode());
        this.Change();
    }

    /// <summary>
    /// Метод події оновлення сертифікату.
    /// </summary>
    /// <param name="sender">Відправник події.</param>
    /// <param name="e">Аргументи події.</param>
    private void RecordRepository_CertificateChanged(object? sender, CertificateRecord e)
    {
        // This follows the same order as for identity records: the register's own token first,
        // then all remaining ones.
        this.ChangeRemove(e.GetCashRegisterCode());
        this.Change();
    }

    /// <summary>
    /// Метод підтвердження зміни для усіх реєстрованих фіскальних касових апаратів.
    /// </summary>
    private void Change()
    {
        lock (this.sources)
        {
            // The entries are copied because the dictionary is changed inside the loop. Each token
            // is removed before it fires, so a caller that asks again from a callback receives a
            // new, unfired token.
            foreach (var item in this.sources.ToArray())
            {
                this.sources.Remove(item.Key);
                item.Value.SignalChange();
            }
        }
    }

    /// <summary>
    /// Метод підтвердження зміни для касового апарату.
    /// </summary>
    /// <param name="cashRegisterCode">Код касового апарату.</param>
    private void ChangeRemove(ORPCode? cashRegisterCode)
    {
        lock (this.sources)
        {
            // If no one has asked for a token for this code, there is nothing to signal.
            if (this.sources.TryGetValue(cashRegisterCode, out var source))
            {
                this.sources.Remove(cashRegisterCode);
                source.SignalChange();
            }
        }
    }

    /// <summary>
    /// Метод очищення.
    /// </summary>
    /// <param name="disposing">Ознака необхідності відписатися від подій сховища записів.</param>
    private void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (disposing)
        {
            ((ICertificateStore)this.recordRepository).CertificateChanged -= new EventHandler<CertificateRecord>(this.RecordRepository_CertificateChanged);
            ((IIdentityRecordStore)this.recordRepository).IdentityChanged -= new EventHandler<IdentityRecord>(this.RecordRepository_IdentityChanged);
            this.recordRepository.Connection.StateChanged -= this.RecordRepository_ConnectionStateChanged;
        }

        // Tokens that have already been handed out are not signalled on disposal. They simply stop
        // receiving changes.
        this.disposed = true;
    }

    /// <inheritdoc cref="IDisposable.Dispose"/>
    public void Dispose()
    {
        this.Dispose(true);
    }
}
