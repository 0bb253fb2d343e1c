/*
 * Lists the status codes of the WORM API as an int-backed enum, so that a raw integer result can
 * be cast to a named member and compared. The values are binary literals, and the underscores only
 * group digits. Reading the two lowest groups as five-bit fields, a value equals the second group
 * times 32 plus the first group. None is zero, which makes it the enum's default value.
 */
namespace CyroRex.SwissbitWormApi;

/// <summary>
///   Enumarates the list of possible Wurm API errors.
/// </summary>
public enum WormApiError : int
{
  /// <summary>
  /// Zero, so default(WormApiError) and any uninitialized field of this type read as None.
  /// </summary>
  None                                              = 0b_0000_0000_0000_00000_00000_00000_00000,
  InvalidParameter                                  = 0b_0000_0000_0000_00000_00000_00000_00001,
  CbcMacMissing                                     = 0b_0000_0000_0000_00000_00000_00000_00010,
  FileMissing                                       = 0b_0000_0000_0000_00000_00000_00000_00100,
  /// <summary>
  /// The file-operation failures take consecutive values from 5 (open) through 9 (close).
  /// </summary>
  OpenFileFailed                                    = 0b_0000_0000_0000_00000_00000_00000_00101,
  ReadFileFailed                                    = 0b_0000_0000_0000_00000_00000_00000_00110,
  WriteFileFailed                                   = 0b_0000_0000_0000_00000_00000_00000_00111,
  SeekFileFailed                                    = 0b_0000_0000_0000_00000_00000_00000_01000,
  CloseFileFailed                                   = 0b_0000_0000_0000_00000_00000_00000_01001,
  NotImplemented                                    = 0b_0000_0000_0000_00000_00000_00000_01010,
  InconsistentData                                  = 0b_0000_0000_0000_00000_00000_00000_01011,
  /// <summary>
  /// 01100 is 12.
  /// </summary>
  TransactResponseTimeout                           = 0b_0000_0000_0000_00000_00000_00000_01100,
  ChainingPending                                   = 0b_0000_0000_0000_00000_00000_00000_01101,
  IntegrityFailed                                   = 0b_0000_0000_0000_00000_00000_00000_01110,
  WrongLength                                       = 0b_0000_0000_0000_00000_00000_00000_01111,
  /// <summary>
  /// The transaction states take consecutive values from 16 (done) through 19 (no transaction).
  /// </summary>
  TransactionDone                                   = 0b_0000_0000_0000_00000_00000_00000_10000,
  TransactionPending                                = 0b_0000_0000_0000_00000_00000_00000_10001,
  TransactionFailed                                 = 0b_0000_0000_0000_00000_00000_00000_10010,
  NoTransaction                                     = 0b_0000_0000_0000_00000_00000_00000_10011,
  NoCommand                                         = 0b_0000_0000_0000_00000_00000_00000_10100,
  UnknownResponse                                   = 0b_0000_0000_0000_00000_00000_00000_10101,
  CardFull                                          = 0b_0000_0000_0000_00000_00000_00000_10110,
  CardNotOpen                                       = 0b_0000_0000_0000_00000_00000_00000_10111,
  MemoryAllocationError                             = 0b_0000_0000_0000_00000_00000_00000_11000,
  MemoryCopyError                                   = 0b_0000_0000_0000_00000_00000_00000_11001,
  MemfreeFailed                                     = 0b_0000_0000_0000_00000_00000_00000_11010,
  /// <summary>
  /// 11011 is 27.
  /// </summary>
  BufferTooSmall                                    = 0b_0000_0000_0000_00000_00000_00000_11011,
  UnknownCommand                                    = 0b_0000_0000_0000_00000_00000_00000_11100,
  /// <summary>
  /// 11110 is 30. No member here is declared with 29, so casting 29 gives an unnamed value whose
  /// ToString returns the number itself.
  /// </summary>
  AlreadyFused                                      = 0b_0000_0000_0000_00000_00000_00000_11110,
  WrongFuseLength                                   = 0b_0000_0000_0000_00000_00000_00000_11111,
  /// <summary>
  /// This is the first value that spills past five bits: 00001_00000 is 1 × 32 + 0 = 32. The
  /// command-specific codes start here.
  /// </summary>
  UknownFusePolicy                                  = 0b_0000_0000_0000_00000_00000_00001_00000,
  PolicyDisableCommandWrongLength                   = 0b_0000_0000_0000_00000_00000_00001_00001,
  DeleteAllPoliciesCommandUnknownError              = 0b_0000_0000_0000_00000_00000_00001_00010,
  /// <summary>
  /// The encryption activation key codes take consecutive values from 35 through 37.
  /// </summary>
  GetEncryptionActivationKeyCommandNotSupported     = 0b_0000_0000_0000_00000_00000_00001_00011,
  GetEncryptionActivationKeyCommandInternalError    = 0b_0000_0000_0000_00000_00000_00001_00100,
  GetEncryptionActivationKeyUnknownError            = 0b_0000_0000_0000_00000_00000_00001_00101,
  /// <summary>
  /// The CBC policy codes take consecutive values from 38 through 42. The next declared member
  /// jumps to 48.
  /// </summary>
  PolicyEnableCbcCommandInternalError               = 0b_0000_0000_0000_00000_00000_00001_00110,
  PolicyEnableCbcCommandWrongLength                 = 0b_0000_0000_0000_00000_00000_00001_00111,
  PolicyEnableCbcCommandNotSupported                = 0b_0000_0000_0000_00000_00000_00001_01000,
  PolicyEnableCbcCommandNotSupportedKeyType         = 0b_0000_0000_0000_00000_00000_00001_01001,
  PolicyEnableCbcCommandUnknownError                = 0b_0000_0000_0000_00000_00000_00001_01010,
  /// <summary>
  /// 00001_10000 is 32 + 16 = 48. The PIN login, change and logoff codes run from 48 through 58
  /// without gaps.
  /// </summary>
  PinLoginCommandWrongPinLength                     = 0b_0000_0000_0000_00000_00000_00001_10000,
  PinLoginCommandWrongPin                           = 0b_0000_0000_0000_00000_00000_00001_10001,
  PinLoginCommandBlocked                            = 0b_0000_0000_0000_00000_00000_00001_10010,
  PinLoginCommandUnknownError                       = 0b_0000_0000_0000_00000_00000_00001_10011,
  PinLoginCommandUnsupported                        = 0b_0000_0000_0000_00000_00000_00001_10100,
  PinChangeCommandWrongPinLength                    = 0b_0000_0000_0000_00000_00000_00001_10101,
  PinChangeCommandWrongPin                          = 0b_0000_0000_0000_00000_00000_00001_10110,
  PinChangeCommandWrongNewPinLength                 = 0b_0000_0000_0000_00000_00000_00001_10111,
  PinChangeCommandUnknownError                      = 0b_0000_0000_0000_00000_00000_00001_11000,
  PinChangeCommandUnsupported                       = 0b_0000_0000_0000_00000_00000_00001_11001,
  PinLogoffCommandUnknownError                      = 0b_0000_0000_0000_00000_00000_00001_11010,
  /// <summary>
  /// 00001_11011 is 32 + 27 = 59. The close-card code follows at 60.
  /// </summary>
  OpenCardCommandUnknownError                       = 0b_0000_0000_0000_00000_00000_00001_11011,
  CloseCardCommandUnknownError                      = 0b_0000_0000_0000_00000_00000_00001_11100,
  /// <summary>
  /// The ECDSA signature codes start at 61 and continue through 64.
  /// </summary>
  GetECDSASignatureCommandFailed                    = 0b_0000_0000_0000_00000_00000_00001_11101,
  GetECDSASignatureKeyOrParamsCommandFailed         = 0b_0000_0000_0000_00000_00000_00001_11110,
  GetECDSASignatureKeyOrParamsCommandUnknownError   = 0b_0000_0000_0000_00000_00000_00001_11111,
  /// <summary>
  /// This value carries into the next group: 00010_00000 is 2 × 32 = 64.
  /// </summary>
  GetECDSASignatureUnknownError                     = 0b_0000_0000_0000_00000_00000_00010_00000,
  /// <summary>
  /// 00000_11111_00111 is 31 × 32 + 7 = 999, well above every other member. Code that treats the
  /// members as a contiguous range does not cover it.
  /// </summary>
  UknownError                                       = 0b_0000_0000_0000_00000_00000_11111_00111,
}
