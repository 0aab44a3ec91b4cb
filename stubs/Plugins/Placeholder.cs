namespace ES2Types { }
