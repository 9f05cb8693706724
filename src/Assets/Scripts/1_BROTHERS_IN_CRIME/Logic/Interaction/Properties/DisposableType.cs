public enum DisposableType {
    Default
}
