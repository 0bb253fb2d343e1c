/*
 * Supplies the Swagger example payloads for the certificate endpoints through Swashbuckle's
 * IExamplesProvider interface. The outer class serves two shapes: a single CertificateInfoDTO and
 * a read-only list of them. Each nested class serves one response body: a GET validation error, a
 * POST validation error, a 500 error, and a POST CertificateDTO carrying key store data. Every
 * provider builds a new object from literals on each call and holds no state, so the order of
 * calls does not matter. The same literal values are repeated across providers rather than shared,
 * so editing one sample leaves the others unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Mime;
using CommunityToolkit.Diagnostics;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WellaLio.API.DTOs;
using WellaLio.API.DTOs.ProblemDetails;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers.Examples;

/// <summary>
///  Certifikáty pre API.
/// </summary>
public sealed class CertificatesControllerExamples : IExamplesProvider<IReadOnlyList<CertificateInfoDTO>>, IExamplesProvider<CertificateInfoDTO>
{
    #region == IExamplesProvider<IReadOnlyList<CertificateInfoDTO>> ==
    /// <summary>
    /// Vráti vzor pre <see cref="CertificateInfoDTO"/>.
    /// </summary>
    public CertificateInfoDTO GetExample()
    {
        // All values are literals. IsExpired is set directly rather than computed from
        // ExpirationDate against the current clock, so the sample reads the same whenever the
        // document is generated. DateTime.Parse uses the invariant culture so the ISO-style text
        // parses the same under any server culture. Because the text has no offset, the parsed
        // Kind is Unspecified and the value carries no zone. Alias and CashRegisterCode hold the
        // same value.
        var dto = new CertificateInfoDTO
        {
            Alias = "88812345678900001",
            CashRegisterCode = "88812345678900001",
            IssueDate = DateTime.Parse("2019-01-30T16:07:01", CultureInfo.InvariantCulture),
            ExpirationDate = DateTime.Parse("2021-01-29T16:07:01", CultureInfo.InvariantCulture),
            SerialNumber = "2B0A",
            IsExpired = false
        };

        // A fresh instance is returned on every call, so a caller that changes it does not affect
        // later examples.
        return dto;
    }

    /// <summary>
    /// Vráti vzor pre <see cref="IReadOnlyList{CertificateInfoDTO}"/>.
    /// </summary>
    public IReadOnlyList<CertificateInfoDTO> GetAllExample()
    {
        // The list is built from an array literal. Its first entry repeats GetExample field by
        // field instead of calling it, so an edit to the single-item example must be copied here
        // to keep both documented shapes consistent.
        var list = new List<CertificateInfoDTO>(
            new[]
            {
                new CertificateInfoDTO
                {
                    // Each entry keeps Alias equal to CashRegisterCode. The second entry differs
                    // in the last digit of those codes, in both timestamps and in SerialNumber, so
                    // the list shows two distinct certificates rather than one repeated.
                    Alias = "88812345678900001",
                    CashRegisterCode = "88812345678900001",
                    IssueDate = DateTime.Parse("2019-01-30T16:07:01", CultureInfo.InvariantCulture),
                    ExpirationDate = DateTime.Parse("2021-01-29T16:07:01", CultureInfo.InvariantCulture),
                    SerialNumber = "2B0A",
                    IsExpired = false
                },
                new CertificateInfoDTO
                {
                    Alias = "88812345678900002",
                    CashRegisterCode = "88812345678900002",
                    IssueDate = DateTime.Parse("2019-02-14T11:25:05", CultureInfo.InvariantCulture),
                    ExpirationDate = DateTime.Parse("2021-02-28T11:27:05", CultureInfo.InvariantCulture),
                    SerialNumber = "3C1B",
                    IsExpired = false
                }
            });
        
        return list.ToReadOnlyCollection();
    }

    /// <summary>
    /// The class implements IExamplesProvider twice with different type arguments. Both interfaces
    /// declare a parameterless GetExamples that differs only by return type, so each must be an
    /// explicit interface implementation. A caller can reach these only through the interface type,
    /// and this one forwards to GetAllExample for the list shape.
    /// </summary>
    IReadOnlyList<CertificateInfoDTO> IExamplesProvider<IReadOnlyList<CertificateInfoDTO>>.GetExamples() => GetAllExample();

    /// <summary>
    /// Calls made through IExamplesProvider&lt;CertificateInfoDTO&gt; land on GetExample, while
    /// code holding the class itself can call either named method directly.
    /// </summary>
    CertificateInfoDTO IExamplesProvider<CertificateInfoDTO>.GetExamples() => GetExample();

    #endregion


    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status400BadRequest"/> odpoveď metódy HTTP GET.
    /// </summary>
    [PublicAPI]
    internal sealed class GetOrGetAllBadRequestExample : IExamplesProvider<ApiValidationProblemDetails>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public ApiValidationProblemDetails GetExamples()
        {
            // Builds a validation problem body with status 400. TraceId and Title are fixed
            // strings, so every rendering shows the same trace identifier rather than one taken
            // from a real request. The title matches the one ASP.NET Core uses for its automatic
            // model validation responses.
            var problemDetails = new ApiValidationProblemDetails
            {
                TraceId = "0HLLND37G80V8:00000001",
                Title = "One or more validation errors occurred.",
                Status = StatusCodes.Status400BadRequest
            };

            // Errors is filled after construction, keyed by the member name with an array of
            // messages, so a single key can carry several messages. This sample reports
            // CashRegisterCode as not provided.
            problemDetails.Errors.Add("CashRegisterCode", new[] { "A value for the 'CashRegisterCode' parameter or property was not provided." });

            return problemDetails;
        }
    }
    
    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status400BadRequest"/> odpoveď metódy HTTP POST.
    /// </summary>
    [PublicAPI]
    internal sealed class PostBadRequestExample : IExamplesProvider<ApiValidationProblemDetails>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public ApiValidationProblemDetails GetExamples()
        {
            // Uses the same fixed TraceId, Title and status as the GET example; only the error
            // entry below differs.
            var problemDetails = new ApiValidationProblemDetails
            {
                TraceId = "0HLLND37G80V8:00000001",
                Title = "One or more validation errors occurred.",
                Status = StatusCodes.Status400BadRequest
            };

            // The POST sample reports an empty Data field. Its message is in Slovak, while the GET
            // sample's message is in English.
            problemDetails.Errors.Add("Data", new[] { "Pole 'Data' nesmie byť prázdne." });

            return problemDetails;
        }
    }
    
    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status500InternalServerError"/> odpoveď metódy HTTP POST.
    /// </summary>
    [PublicAPI]
    internal sealed class InternalServerErrorExample : IExamplesProvider<ApiProblemDetails>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public ApiProblemDetails GetExamples()
        {
            // Returns the object directly with Detail and Instance set, where Instance is the
            // request path the error is reported for. These values match
            // Examples.GetProblemDetailsExExample, so the two 500 samples stay identical only if
            // both are edited together.
            return new ApiProblemDetails
            {
                TraceId = "0HLLNCVD3CIK1:00000001",
                Title = "Internal server error",
                Status = StatusCodes.Status500InternalServerError,
                Detail = "Specified method is not supported.",
                Instance = "/api/v1/certificates"
            };
        }

    }
    
    /// <summary>
    /// Vráti vzor pre <see cref="StatusCodes.Status200OK"/> odpoveď metódy HTTP POST.
    /// </summary>
    [PublicAPI]
    internal sealed class PostExample : IExamplesProvider<CertificateDTO>
    {
        /// <inheritdoc cref="IExamplesProvider{T}.GetExamples"/>
        public CertificateDTO GetExamples()
        {
            // Unlike the GET examples, this returns a CertificateDTO, the shape with KeyStoreType,
            // Alias, Data and Password. KeyStoreType is PKCS12, and Alias repeats the first
            // certificate's code. Data is a Base64 string split across concatenated literals only
            // for line length; the pieces join into one constant string. No separator may be
            // inserted between them, and any changed character changes the encoded content.
            return new CertificateDTO
            {
                KeyStoreType = KeyStoreType.PKCS12,
                Alias = "88812345678900001",
                Data = "MIITbgIBAzCCEygGCSqGSIb3DQEHAaCCExkEghMVMIITETCCBX4GCSqGSIb3DQEHAaCC" +
                       "BW8EggVrMIIFZzCCBWMGCyqGSIb3DQEMCgECoIIE+jCCBPYwKAYKKoZIhvcNAQwBAzAaBBR/" +
                       "MBZglKl5XQe7ZLoFhUEhUvMypgICBAAEggTITioyYrL8z+fZRZdQqW7v2jc/Pro8IaNclc+f" +
                       "zdRiHN6SWsecHT2FLtKYoAbgbPe0KakEYfj7LxloBGMUgVx7gaHghwxVkf2pwIdWgORQ5M3U" +
                       "MqeeMCFzV6dHOMUvoEnhejNPoUFxk/MV/RwF3V/omrYEQN5jAU/7LWWn9xvI9ANPvSRYuP6l" +
                       "sSUPNPsvqub0QcedbsKlxezBkAiFCBi+aAhXebmp76g1boE5ilYC6liD5bR0CeYq557Vp/2t" +
                       "WV9hXMTXvFDN2f24h08oNFSHus5mYWmKM5ZeOiCfzdAy9ARKzGC1sw+giYymUkgmfHwOc23X" +
                       "JHBn/Vk9m74J0TjE4RvbaSEV9SZBjdAwBEVzkUt8B/Q7AWwIz2fEX+yKVtByy0L4uNe29bxQ" +
                       "+XXw8boldoRo3PgRKgohZJuRraGMdRDGnCWUZzbJmdjrPghIJgP4qOMb7oAhHe+IkmbUjl6L" +
                       "rbRTYPWSiGXrazdFGr46ECvkLK3/hslfnMhVpLHHvzEQbHrkHevnpPTZJsExEwkqf3H7mE6H" +
                       "gqqElU5sHrrBDV/+Ef+4DeEH7RqdP9EV9Wy3mI7DO7kAg+p8hjE8DmG4vgXwhACdVn6ZVok9" +
                       "Zmhj4r01XqR9X7iO7MWSF8/aXJKM+DMnz4zPTBU4HJWrpiHC4wNvR94qZJhO9sObM1yyo5sR" +
                       "RCmDePpLmp6ndxoyOjt5TqOuuNRBRmGiNOiipGtckoV8FZXeZFu9isYiQA9U8ObI/+PJQ7oY" +
                       "oj6MkItC5hffOJJ2hg+X9JMeM/cRluoo3rWfGmmUKlVFQrmMrn4X9P70CvZkWIcSMcMenJqY" +
                       "/YIc+1uTSCbxCguCCIhw0MV8N6s6luGG/uXilY0fdtS58NkSYqsF2gJxP8AyGl7ylTWRO5uy" +
                       "ogMdcAwXr1zhwNeacBYnFst8gb/b/nkwfmg2TXQvo5l3DUd1VeGeUanpY3tFwYb3NoOWjQPP" +
                       "LMSOY17mpHiRBAPSqZ0Dxdm3YvxSTZ8aly+CPH5J5/ul09ClDVAClYTJNw0dDePm/+APRulK" +
                       "NFyxknqsNFRhoUT0mYAD5Vv6T/koFfiRspLXZzHetKp59pMt/hifnrbR2pOEt5Na8RqZskyE" +
                       "N6JSvl7dlZOLb8/s7eSi4XrYM7JqBOXvNIlGJ7R1nmcQKsHEGC8N164jneFx9EtHjhQ0FBS5" +
                       "hO6d743HAozgiZ+WvijtIdFcjpsv/e/5K5lju89cMG6jH7MOo/fUfGqCu07NrLpZxhoUpUlX" +
                       "62xL1lRn4BdPpwHrMBcq5EZshFwA+VY7ilHDovC/y2rdOwPDC+WrDXTwyOI+YXNbYMMa7xoX" +
                       "uJexnhoMPalk5xrpCQUA4EbdW6sx3b5Rg2bZIzcsBncHhYzhLf8qPxmWC+erFnGTYI8B3OaL" +
                       "8yGQcrBAEvwLP1b1O7kL0c34NEjcJ7/ENwd4JVZXlDIr37qNYUYg0ERzjX18H1db5ywSCMM9" +
                       "9cfd0UreBbfiQNH3SpeTyu0IYDi3RoyOJz+/L6lmIcPOb/OKheUCuXeMJ/0uGzQG7dqsuOqb" +
                       "pbOCdyfNkaJte8s/avoQklZfs1wt+5fY3TEuaIkGkiv0hz29iqLkpNwkg6aHfLB2ub/e2rFL" +
                       "OxuQ1pF4/EmKMVYwMQYJKoZIhvcNAQkUMSQeIgA4ADgAOAAxADIAMwA0ADUANgA3ADgAOQAw" +
                       "ADAAMAAwADEwIQYJKoZIhvcNAQkVMRQEElRpbWUgMTU0ODkzNDU4OTE5MjCCDYsGCSqGSIb3" +
                       "DQEHBqCCDXwwgg14AgEAMIINcQYJKoZIhvcNAQcBMCgGCiqGSIb3DQEMAQYwGgQUEXa1MC2h" +
                       "ctvQuNkIUGScz65lVF8CAgQAgIINOGzdDugbuy+UXtj/aSWi1qUN5xx+vZiKWyz0M7ukMeyx" +
                       "CHyXLDMMKGtaCWoY2fVvdUPCH7SPwhLy+uALkSDpAJC+6xL8WN+JV3QYECPOS9IhLa2HMa1m" +
                       "Sr1Y6BfPBpW+70xdr20T+Djw2svMlrkLflxyO9JJXpCxKmIYlAEdedBYyybDViHXmjshHdTb" +
                       "7CVeh4rD0evZc4mrUIZG5WoXkgfRKjjS2PNYaHmfo2MXsDq287Qayu7OInW283mK9/0WI3wK" +
                       "oHxsncfZeUgDIbje8+IMUCnDnzw79QFzYHVsHupBfK0oG8QH6gkXKR3TgQ7U6dA0KXapN6Z3" +
                       "yXCFqvkucnthFaCe99EF60ve22ybuKPlpvngvDAkEY25Th/Zc5kJKbOvyft2aAfVFbSDhxbH" +
                       "1Y+KzR7Sgm6t2BVoNF9qcm0kyUmHExRs34COWKoVC3ETcL5DmrtZbkGHC1ciV9ipdP1BfAK1" +
                       "OsWK1rmdCwrK6jqwHMcJVWGTTKFyLSza2h9gaBb0sQe5+X8i5yWTYdvf3ujbC5+EawhbqeyF" +
                       "U30ul+R8rSbwz7PKO2HotBfI9cKy74WZ3w03Cfo1b1/t61KVr5gxtmLHvtgkDsuveodq6eAg" +
                       "JttNUiGlFy82qF+095hS/dmxfU7l3VcG3uclsavkW6xEMX+H/MlE1QW6ck8Y/eXIGBSDTTVi" +
                       "9DJDAo6Wsn8qVTXYpkVbaH4FT2wTbBJVcjw22nV+P8Itoxoguj6p7XPhb2Ie87f9QH2u4kHu" +
                       "3qj5RVyX5hY2XXSyNVUiQ2NrfIkS8bxWvli9d6+iGjtSXnb93EUbDj6NnH7rvFmvY+7QSnZp" +
                       "xgvhnWTM9SXg8nmvwi/GdQOBrRIf9g/j80c/iu/2BSuGuqae523T2xnsaPQB+nSNPe3dmnf5" +
                       "FagARhdHo+zxpuulk7bzliyc6twje0tkcn2FGQFk0P9ILPzAYgwy66KxONdKXJP9RN3H1g0" +
                       "L7Z9FV5Le09kzkAQwioDsg5VMph7QHdcyg8axzhj9QkV5dJft0uvDMJXceolCODiA6hYYvnJ" +
                       "a/pc83WMS1HTUUhioTBo4wWALp590xh1jX67wCY5kmsbjgrBN8Hys86/YNZK+ApvafFPuTdc" +
                       "plbCzkoL4KzapZVMnyrXt3CihqcGdyrE3hjKMVeNXe8rk6sy2ktY3AzRQapaFkHj3zBtl6Xj" +
                       "lYVtnngTBqyMFnkr43MiDkJ2xFekoefSYJ0Qi9+sptsvVOpHG5UxylPY5UGlTn/WXI6PWjUd" +
                       "BWBU7OPS38aBuBs7hCGqTLmR4q6XgL71ThlvhRCA+adq0gJAjrXfkBqBol7ohwkNNN5O3DU0" +
                       "OGNZnO9tZK1nafRNvoDJDiDlQj95sjK9QTIO4Qd4nzuNZQTtyM5PXgTjKfHp6JQwRJZBbb9k" +
                       "YRlyKvQZzQ1bA8a8R/+275dFKfxhM7desv+ooUa+SmbZtK1XESMG9uUJ/qLxUGOgGKbso4jH" +
                       "Ww+LZaglyIc6QfbnnY90hBmInp+rJOPDovEQeLHp5ffbXZwupbIfqSv3VTRCY6U8mPA3ynF/" +
                       "Ienf9fP4PcTHyvgkk87Ank0fn9VpVvGfBWX7opuy9bb9Dkc9/crPPUdlHR+OMkePyp2gy8lp" +
                       "B6MFFbKXLEbtDNXxYfO719ojDOM4PYrplKSYh4NpdNP/HL82LTfD6EVgWInMCZ5yZSKS2lKk" +
                       "zVmWj8nY0b1/BFglXbunLqhblZNXgIAsKua5W5ny8ticSbeq5fkqtc2eLlu5g0bDGDK9+wc0" +
                       "wd3H/8Z+6DHGmGi4bnX/2wxP2a3swo2rV2ZMfQapSpfGfuY3HUqpIwBahbYKPwn2E2NOLhAY" +
                       "Vu3W6qucXAWISMfVpj5RZ2I5WFQwVFBBl/GdlptMUTiL0LMhaDXfnyYNv4c+bmDza092LVKv" +
                       "ieFh5/lYrNd95ogU4B6buw0m468VPiM+GJ7c/iY3B1gVYq82O0O3rYod7ctD7MwObmb0nTdo" +
                       "7eNsR/NHOeeWttU6ZsvFjiHO7yoNJcbrRsRTZONh3SufGgSdWUzPuR6NsptuqFomvLWHctaz" +
                       "WUAK2iMhNt8QmY528GVVRzeYWH5AgTHF60E6CRcz6wzbHdG7AXFlVf/rR4v/l8C9zv5lV3Ss" +
                       "778F9mDsTzCgY6niR1OeEa97Jcxn8asgrVegtCRtdOtwDNG+8/QZmpJVx5c5orJX7ULF4sg2" +
                       "lLYI96RtB055OkOAqfofhApO+w+9MEfFfdZooWJxzOh/eI66x8CY0DDgFcdd7chUjRoe2Y46" +
                       "MdxHZnLcwCfJSZwDgQyhs33gZJI5eaVqvIW2tNj8qn11xdD+6P/BN6H2FdKbi6AXpsFAv7vy" +
                       "BVO6v9Y4tSYCalZxETa+J0LQiLt6H1A7rUYCco/WKLwlV/SarMfR3t8tDoUERsuho9GrDRHR" +
                       "wVK7zIBOKAsUOS1AEE65LZ3ed6ynM2ogOTa2rbJvmvixk9gGNc4LJmSvqHNF8GQ/XKi4iq0d" +
                       "6OhwFX2dYDab5nsJsR4i2AnJIr56E+bGv/RBW96DXukBpXeX4EoUl20el5fAMwKL3MGwRJWf" +
                       "9ZsZ7SuGByIodgch0OdAmjMhoHVQw3BkBm4ABD7guyJrU2YFxSsadpGYpzXWsZ8IWAYomAFh" +
                       "VTXJJlZQ7Tt2QKJZeVm1TlNDdDC5U+nVgFK2ZQUheL8satcbRrWHzvOgHzo2u6A02vkzCwrm" +
                       "4Ez5DAEJTqyvqjb/alT0Q7+wgMLLqL7dT2IEsHFJlXsuWDeoQO39thwSGLWdGOlY2TBpO4qc" +
                       "JB7OdgVKdUTRKQuOrPHqMwBW5S3bivE6UluWbJx5745zR/fjLquZCFpwrCSU1yvgqyGj6RqW" +
                       "Cv0xl46mt0PT46FTWuDjlFl+zBrA7ScziJmHIA3JoXLHPMDMgSqHASfvDFNv0sOfwyJPFo00" +
                       "3M6uJOEDSipVDWnMQQA4aNpxoumnYJCbciMb5t8DwoH/rCsDjiTUYP8b/Xwocs90zcRL38fl" +
                       "3fNtIcKt80EOtbCBI3AMMdA6GZQPDitaVJIxlEccGveu4q9xpmxXs10re7OpPAh2NAI4ezOo" +
                       "/etww8QVkoSmnqftRVnG9QzQ8dJIcb2FiX+P1ii1Q9aqn5uPgpg8giKSQPrYGYKEEx82jYpM" +
                       "FtS2z9xtDqtkt+xryF9Pp+s2M8uf/1BSQaM6FvZUq241DT4CqR8sA6bZWyO0EAGJM7QBQcXc" +
                       "iNQihmzuXiEo5Z3hTp8+YM8y6UlNBRo/+CceUlaPvamrzLG7FQ+jZpbosDkkw3156AfswrcdF" +
                       "9gKHUsdfHpYVKeduLKHCqSgQfBoFJCqXuz2XTjldMmzdmideer3ZTNVMl0ayEZKbf8I8psz7" +
                       "081q07Jp2N3/wZeIoXkuRpmsk6mMANtOCaapfTlWXe4/Q+u06jNzpF0elG5f6YSgbmNwCaUe" +
                       "kXLe3zRTZMBIypl0Mx9J4XAuTiVCfE4wQYJE+YFg+xpMB5eoeft8rfGT0qeSlf6JoUB/1Phj" +
                       "cRY0eSURX4eO1HjQ8WRpMqgty/ij5fRb3GHXZmF3oK0Hs2eOD+LhAY/77cWk08ErFIEBWOjV" +
                       "ScBFDGDwg1uhIA152BIzD/BZ7EZvNvSQVtomt4l3ojY+4IFkz+MfXtQlbKptQOIeuFwyW+/+" +
                       "IIluJKPU5VKPFp+x5brqPjgWgyNgiXuykt3N943Uf02lyQUG5VLQMcBhspPXQjGm+Zp0Nk72" +
                       "kxG5Nd0J36BCwrhajUYTY5A32tZylfCW8wWF4Ps1lANsupyg6liWnYdyN+HpLk2bV5ZQZZMp" +
                       "nS235fMGmUdq1qwt2yRuBAW3OuSGsjnGVeKHePdw+Uxtyej07l2xjo7PGQ2MmQbpPMLIFgFk" +
                       "egyQCBYtAf3Q1S9beJIYI0Jc/3tbazo4/wFamoAGmzoECW0guSJZZiJ/qIpPM+sgJGL50lKo" +
                       "KdjdhhXT70WDfLGUqg4llELxIm1QbHO/CxWbpK09sU6b79uU0s5Si9vkcP+Osdpsz4+DwLZq" +
                       "Fe5eO/S19pgdSCYwwP0v48+VAqlpN1Tr+cl8JmoK8v/kEXwA0LP0XVailozD0iFGQdsddrNO" +
                       "7adQq1j/jyFeUXrzxVRGdYsEz68ibN3gha1F5zywKTEpdVS0T1934knPG3gML1WjQHhC011G" +
                       "uZWakY5/EaJrgY6IVOSmGXlIsjeDfmPTjNMq6ZYb3QkrfHt7tlyZ5vjMw0/hbLr3fQ4E3OPy" +
                       "8KlJMDa8oj2h+18yn8PBuewveVhNooYUwaQmEiqNKfs7wp3sEdWWs50FZ9gv7xdtO1xIRu9k" +
                       "TSok7lg4n3Che9cREsJI6Yv1gyMlYygrzWxmMSaYnNkYSqqQt7lC2a4N/h6qMaJh0q4cRJ+m" +
                       "UHd6T0hgyQ0p/k7UOD9kP2bfyxIUX1ky6Zoc+lK67b8FsLEklHM7LPM9BeaLzXRSMWkWvnUw" +
                       "ml+XWIgDdngSfk/AGbI6RCUODmr4MPVtLhIAsazrFrRp8cIm5tIPBDlhLtjcCFYe7nP1G/Xa" +
                       "Sp9HsjA9MCEwCQYFKw4DAhoFAAQUIRcwWzft7vcw7txJ/XfQZ+QsQa4EFIt/mfLE1RsHqwjr" +
                       "0LQlCxr3syVsAgIEAA==",
                Password = "Heslo123"
            };
        }
    }
}
