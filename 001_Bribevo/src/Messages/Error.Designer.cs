namespace Bribevo.Messages {
    using System;
    
    
    /// <summary>
    ///   指定された文字列型などを検索するための、型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使って生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Error {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Error() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Bribevo.Messages.Error", typeof(Error).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この強く型指定されたリソース クラスを使用して、すべてのリソース参照の
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   (字送り方向が不正です) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_BACKWORD {
            get {
                return ResourceManager.GetString("E_BACKWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (文字列のBase32指定が不正です。 (例:Base32('ABCDEDGH'))) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_BASE32_LENGTH {
            get {
                return ResourceManager.GetString("E_BASE32_LENGTH", resourceCulture);
            }
        }

        /// <summary>
        ///   (インスタンスの作成に失敗しました) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_CREATE_INSTANCE {
            get {
                return ResourceManager.GetString("E_CREATE_INSTANCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (文字列が空 (""または空配列)です。別の文字列を選択するか処理を抜けてください。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_EMPTY {
            get {
                return ResourceManager.GetString("E_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (文字列は列挙型変換可能ではありません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_ENUM_PARSE {
            get {
                return ResourceManager.GetString("E_ENUM_PARSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (ファイルが見つかりません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_FILE_NOT_FOUND {
            get {
                return ResourceManager.GetString("E_FILE_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (index が指す値がありません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_INVALID_RANGE {
            get {
                return ResourceManager.GetString("E_INVALID_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (操作は無効です。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_INVALID_TOKEN {
            get {
                return ResourceManager.GetString("E_INVALID_TOKEN", resourceCulture);
            }
        }

        /// <summary>
        ///   (引数はマイナスであってはなりません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_IS_MINUS {
            get {
                return ResourceManager.GetString("E_IS_MINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (イテレータは使用する IIterableに属していません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_ITERATOR_CONTAINER {
            get {
                return ResourceManager.GetString("E_ITERATOR_CONTAINER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (イテレータは現在位置の値を取得できません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_ITERATOR_GETVALUE {
            get {
                return ResourceManager.GetString("E_ITERATOR_GETVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (ConstantIterator done not support the GetValue method.) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_ITERATOR_GETVALUE_C {
            get {
                return ResourceManager.GetString("E_ITERATOR_GETVALUE_C", resourceCulture);
            }
        }

        /// <summary>
        ///   (イテレータの型がサポートされていません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_ITERATOR_TYPE {
            get {
                return ResourceManager.GetString("E_ITERATOR_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (ファイルの内容が複数行ではありません。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_MUST_MULTIPART {
            get {
                return ResourceManager.GetString("E_MUST_MULTIPART", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (引数がnullです。 オブジェクトを確認してください。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_NULL {
            get {
                return ResourceManager.GetString("E_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (何らかの理由でキーの取得に失敗しました。処理を中断してください) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_NULL_KEY {
            get {
                return ResourceManager.GetString("E_NULL_KEY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   (文字列がnullまたは、空文字("")です。文字列の中身を確認してください。) に類似した型 System.String のローカライズされた文字列を検索します。
        /// </summary>
        public static string E_NULL_OR_EMPTY {
            get {
                return ResourceManager.GetString("E_NULL_OR_EMPTY", resourceCulture);
            }
        }
    }
}
