/*
 * Issues a 2048-bit RSA server certificate signed by an intermediate CA read from a PKCS#12 file
 * beside the executable. It returns the certificate with its private key and the CA certificate as
 * password-protected PKCS#12 bytes. GenerateServerCertificate loads the CA and passes it to
 * GenerateRsaCertificateAsPkcs12. That method gets keys from GenerateRsaKeys, builds and signs the
 * certificate, and hands the result to GeneratePkcs12 for packaging. Both passwords come from
 * application settings. BuildCertificateChainBC separately builds a PKIX path from DER-encoded
 * certificate bytes.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509.Extension;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Security.Certificates;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkix;
using Org.BouncyCastle.Utilities.Collections;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace CNISClient.Utils
{
    public class CertificateUtils
    {
        //启动HTTPS服务：先用CreateCertificate生成自签名证书，再生成绑定证书(如果不生成，用IP访问的话浏览器会判断证书不安全且证书域不一致)
        //WebSockeet不需要：在浏览器中手动访问wss地址，导入wss证书，然后就可以使用webapp的websocket功能

        public static byte[] GenerateServerCertificate()
        {
            // The CA certificate and its private key are both read under this alias, so the file
            // must hold them under it.
            string caAlias = "founder_intermediate_ca";
            // A missing CACertPassword setting makes ToCharArray throw before the file is opened.
            char[] caPassword = System.Configuration.ConfigurationManager.AppSettings["CACertPassword"].ToCharArray();
            var caCertPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FounderIntermediateCA.p12");
            var subjectName = "cnis.tsd.example";//之前使用的主机无法连通
            var clientPassword = System.Configuration.ConfigurationManager.AppSettings["ServerCertPassword"];
            var days = 365;

            // 读取中间证书
            Stream fs = File.OpenRead(caCertPath);
            Pkcs12Store caStore = new Pkcs12StoreBuilder().Build();
            caStore.Load(fs, caPassword);
            X509CertificateEntry bcEntry = caStore.GetCertificate(caAlias);
            X509Certificate caCert = bcEntry.Certificate;
            AsymmetricKeyEntry bcKeyEntry = caStore.GetKey(caAlias);
            AsymmetricKeyParameter caPrivateKey = bcKeyEntry.Key;

            //生成服务端证书
            return GenerateRsaCertificateAsPkcs12(subjectName, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(days), clientPassword, caCert, caPrivateKey);
        }

        private static byte[] GenerateRsaCertificateAsPkcs12(string subjectName, DateTime validStartDate, DateTime validEndDate, string password, X509Certificate caCert, AsymmetricKeyParameter caPrivateKey)
        {
            // 生成RSA密钥对
            var keys = GenerateRsaKeys();

            // 生成证书主题
            ArrayList ordering = new ArrayList(new DerObjectIdentifier[] { X509Name.CN, X509Name.OU, X509Name.O, X509Name.L, X509Name.ST, X509Name.C });
            // The ordering list fixes the DN sequence as CN, OU, O, L, ST, C; this table only
            // supplies the values.
            Hashtable attributes = new Hashtable()
            {
                [X509Name.CN] = subjectName,//Common Name
                [X509Name.OU] = "TSD",//Organization Unit
                [X509Name.O] = "Sample Org",//Organization Name
                [X509Name.L] = "HaiDian",//Locality
                [X509Name.ST] = "BeiJing",//State
                [X509Name.C] = "CN"//Country
            };
            X509Name subjectDN = new X509Name(ordering, attributes);

            // 生成证书
            SecureRandom random = new SecureRandom(new CryptoApiRandomGenerator());

            // 设置签名算法
            Asn1SignatureFactory signatureFactory = new Asn1SignatureFactory("SHA256withRSA", caPrivateKey, random);

            // 证书生成器
            X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
            
            //设置证书数据
            //证书需要有一个唯一的ID，这个ID与时间戳有关
            certificateGenerator.SetSerialNumber(BigInteger.ValueOf(DateTime.Now.Ticks));
            // The serial number above is the current DateTime.Now.Ticks, a count of 100 ns
            // intervals. The issuer DN is copied from the CA so the certificate chains to it.
            certificateGenerator.SetIssuerDN(caCert.SubjectDN);
            certificateGenerator.SetNotBefore(validStartDate);
            certificateGenerator.SetNotAfter(validEndDate);
            certificateGenerator.SetSubjectDN(subjectDN);
            certificateGenerator.SetPublicKey(keys.Public);

            // 添加扩展信息
            certificateGenerator.AddExtension(X509Extensions.AuthorityKeyIdentifier, false, new AuthorityKeyIdentifierStructure(caCert.GetPublicKey()));
            // The authority key identifier above comes from the CA public key and this subject key
            // identifier from the new key; together they link the certificate to its issuer.
            certificateGenerator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(keys.Public));
            // Extended key usage is marked critical, so clients that check it accept the
            // certificate only for server auth, client auth and code signing.
            certificateGenerator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(
                KeyPurposeID.IdKPServerAuth,//Key Usage=5 (TLS Web Server Authentication)
                KeyPurposeID.IdKPClientAuth, //允许客户端认证
                KeyPurposeID.IdKPCodeSigning));
            GeneralNames subjectAltName = new GeneralNames(new List<GeneralName>
            {
                new GeneralName(GeneralName.IPAddress, "127.0.0.1"),
                new GeneralName(GeneralName.DnsName, "localhost"),
            }.ToArray());
            certificateGenerator.AddExtension(X509Extensions.SubjectAlternativeName, false, subjectAltName);


            // 生成证书
            X509Certificate issuedCert = certificateGenerator.Generate(signatureFactory);

            Dictionary<string, X509Certificate> chain = new Dictionary<string, X509Certificate>();

            // The chain is keyed by the first CN value of the CA subject; a CA subject without a
            // CN makes this index throw.
            string key = caCert.SubjectDN.GetValueList(X509Name.CN)[0].ToString();
            chain.Add(key, caCert);

            return GeneratePkcs12(keys, issuedCert, subjectName, password, chain);
        }

        private static byte[] GeneratePkcs12(AsymmetricCipherKeyPair keys, X509Certificate cert, string subjectName, string password, Dictionary<string, X509Certificate> chain)
        {
            // The CA is looked up under a fixed name, so the CN read in
            // GenerateRsaCertificateAsPkcs12 must equal it, or this throws KeyNotFoundException.
            var caCert = chain["Founder Intermediate CA"];

            Pkcs12Store store = new Pkcs12StoreBuilder().Build();

            // 写入根证书
            var x509EntryCA = new X509CertificateEntry(caCert);
            store.SetCertificateEntry("Founder Intermediate CA", x509EntryCA);
            
            // 写入私钥
            var x509EntryServer = new X509CertificateEntry(cert);
            var keyEntry = new AsymmetricKeyEntry(keys.Private);
            // The private key is stored under subjectName with a chain holding only the issued
            // certificate; the CA is kept as a separate certificate entry.
            store.SetKeyEntry(subjectName, keyEntry, new X509CertificateEntry[] { x509EntryServer });

            using (var ms = new MemoryStream())
            {
                // password.ToArray() turns the string into the char[] that Save expects; the same
                // password then protects the returned bytes.
                store.Save(ms, password.ToArray(), new SecureRandom());
                return ms.ToArray();
            }
        }

        private static IEnumerable<X509Certificate> BuildCertificateChainBC(byte[] primary, IEnumerable<byte[]> additional)
        {
            // Bouncy Castle
            var x509CertificateParser = new X509CertificateParser();
            var pkixCertPathBuilder = new PkixCertPathBuilder();
            List<X509Certificate> certificateChain = new List<X509Certificate>();

            var trustAnchors = new HashSet();
            // Certificates whose issuer and subject DN are equal are treated as self-signed and
            // become trust anchors. Every other additional certificate joins the collection the
            // builder searches for intermediates.
            foreach (var certBytes in additional)
            {
                var bcCert = x509CertificateParser.ReadCertificate(certBytes);
                if (bcCert.IssuerDN.Equivalent(bcCert.SubjectDN)) trustAnchors.Add(new TrustAnchor(bcCert, null));
                else certificateChain.Add(bcCert);
            }

            var certificateSelector = new X509CertStoreSelector();
            certificateSelector.Certificate = x509CertificateParser.ReadCertificate(primary);
            certificateChain.Add(certificateSelector.Certificate);

            var pkixBuilderParameters = new PkixBuilderParameters(trustAnchors, certificateSelector);
            // Revocation checking is off, so no CRLs are needed; Build throws when no path exists
            // from the primary certificate to an anchor.
            pkixBuilderParameters.IsRevocationEnabled = false;

            var x509CollectionStoreParameters = new X509CollectionStoreParameters(certificateChain);
            pkixBuilderParameters.AddStore(X509StoreFactory.Create("Certificate/Collection", x509CollectionStoreParameters));

            PkixCertPathBuilderResult pkixCertPathBuilderResult = pkixCertPathBuilder.Build(pkixBuilderParameters);

            return pkixCertPathBuilderResult.CertPath.Certificates.Cast<X509Certificate>();
        }

        private static AsymmetricCipherKeyPair GenerateRsaKeys()
        {
            // The key pair is generated as a 2048-bit .NET RSA key and converted to Bouncy Castle
            // parameters by DotNetUtilities.GetRsaKeyPair.
            var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(2048);
            rsa.ExportParameters(true);
            return Org.BouncyCastle.Security.DotNetUtilities.GetRsaKeyPair(rsa);
        }
    }
}
