/*
 * Holds the settings a cash register connection is built from: client certificate, whether that
 * certificate is owned, service environment and optional server certificates. The members follow
 * the C# record pattern: value equality over all four fields and the type, a hash over the same
 * fields, a text form built by PrintMembers, a copy constructor behind Clone, and Deconstruct.
 * Dispose releases only the client certificate, and only when the options own it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using App.Serialization;
using Messages;

namespace VatRates
{
    internal sealed class ClientOptions : IDisposable, IEquatable<ClientOptions>
    {
        public X509Certificate2 ClientCertificate {
            get
            {
                return this.clientCertificate;
            }
            init { this.clientCertificate = value; }
        }

        /// <summary>
        /// Always ClientOptions, and the class is sealed, so this check in Equals never fails
        /// between two instances.
        /// </summary>
        private Type EqualityContract {
            get
            {
                return typeof(ClientOptions);
            }
        }

        public bool OwnsClientCertificate {
            get
            {
                return this.ownsClientCertificate;
            }
            init { this.ownsClientCertificate = value; }
        }

        public ServiceEnvironment Environment {
            get
            {
                return this.environment;
            }
            init { this.environment = value; }
        }

        public X509Certificate2Collection ServerCertificates {
            get
            {
                return this.serverCertificates;
            }
            init { this.serverCertificates = value; }
        }

        /// <summary>
        /// ServerCertificates defaults to null. No argument is checked for null.
        /// </summary>
        public ClientOptions(X509Certificate2 clientCertificate, bool ownsCertificate, ServiceEnvironment environment, X509Certificate2Collection ServerCertificates = null)
        {
            this.clientCertificate = clientCertificate;
            this.ownsClientCertificate = ownsCertificate;
            this.environment = environment;
            this.serverCertificates = ServerCertificates;
        }

        /// <summary>
        /// Server certificates, and a client certificate that is not owned, are left to the caller.
        /// </summary>
        public void Dispose()
        {
            if (this.OwnsClientCertificate)
            {
                this.ClientCertificate.Dispose();
            }
        }

        /// <summary>
        /// Writes a type-name string and an opening string, then the members. Because PrintMembers
        /// always returns true, a space follows before the closing brace.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Strings.Ik());
            stringBuilder.Append(Strings.R());
            if (this.PrintMembers(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        /// <summary>
        /// EnsureSufficientExecutionStack throws InsufficientExecutionStackException when the stack
        /// is too deep, rather than overflowing while members format themselves. A null certificate
        /// or collection appends nothing.
        /// </summary>
        private bool PrintMembers(StringBuilder builder)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append(Strings.IL());
            builder.Append((object)this.ClientCertificate);
            builder.Append(Strings.Il());
            builder.Append(this.OwnsClientCertificate.ToString());
            builder.Append(Strings.IM());
            builder.Append(this.Environment.ToString());
            builder.Append(Strings.Im());
            builder.Append((object)this.ServerCertificates);
            return true;
        }

        public static bool operator !=(ClientOptions left, ClientOptions right)
        {
            return !(left == right);
        }

        /// <summary>
        /// The same reference, including both null, is equal. A null left side with a non-null
        /// right side is unequal. Otherwise Equals decides, and it returns false for a null right
        /// side.
        /// </summary>
        public static bool operator ==(ClientOptions left, ClientOptions right)
        {
            return (object)left == (object)right || ((object)left != null && left.Equals(right));
        }

        /// <summary>
        /// Each step multiplies the running hash by -1521134295 and adds the next field's hash,
        /// wrapping on overflow, and null fields hash to 0. Example: a running hash of 1 followed
        /// by a field hash of 0 gives -1521134295.
        /// </summary>
        public override int GetHashCode()
        {
            return (((EqualityComparer<Type>.Default.GetHashCode(this.EqualityContract) * -1521134295 + EqualityComparer<X509Certificate2>.Default.GetHashCode(this.clientCertificate)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.ownsClientCertificate)) * -1521134295 + EqualityComparer<ServiceEnvironment>.Default.GetHashCode(this.environment)) * -1521134295 + EqualityComparer<X509Certificate2Collection>.Default.GetHashCode(this.serverCertificates);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ClientOptions);
        }

        public bool Equals(ClientOptions other)
        {
            // X509Certificate2Collection does not override Equals, so two options holding separate
            // collections with the same contents compare unequal.
            return (object)this == (object)other || ((object)other != null && this.EqualityContract == other.EqualityContract && EqualityComparer<X509Certificate2>.Default.Equals(this.clientCertificate, other.clientCertificate) && EqualityComparer<bool>.Default.Equals(this.ownsClientCertificate, other.ownsClientCertificate) && EqualityComparer<ServiceEnvironment>.Default.Equals(this.environment, other.environment) && EqualityComparer<X509Certificate2Collection>.Default.Equals(this.serverCertificates, other.serverCertificates));
        }

        /// <summary>
        /// This is a shallow copy: the clone and the original share the certificate, the collection
        /// and the ownership flag. Disposing either one disposes the shared certificate when the
        /// flag is set.
        /// </summary>
        public ClientOptions Clone()
        {
            return new ClientOptions(this);
        }

        private ClientOptions(ClientOptions original)
        {
            this.clientCertificate = original.clientCertificate;
            this.ownsClientCertificate = original.ownsClientCertificate;
            this.environment = original.environment;
            this.serverCertificates = original.serverCertificates;
        }

        public void Deconstruct(out X509Certificate2 clientCertificate, out bool ownsCertificate, out ServiceEnvironment environment, out X509Certificate2Collection ServerCertificates)
        {
            clientCertificate = this.ClientCertificate;
            ownsCertificate = this.OwnsClientCertificate;
            environment = this.Environment;
            ServerCertificates = this.ServerCertificates;
        }

        private readonly X509Certificate2 clientCertificate;

        private readonly bool ownsClientCertificate;

        private readonly ServiceEnvironment environment;

        private readonly X509Certificate2Collection serverCertificates;
    }
}
